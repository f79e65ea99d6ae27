/*
 * Pairs a cloud name with a second name in one immutable record.
 */
namespace Configurator.Core.Services.CloudConfigurations;

internal record CloudFamilyName(string CloudName, string DralavoName);
