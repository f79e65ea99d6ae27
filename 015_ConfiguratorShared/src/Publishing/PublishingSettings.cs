/*
 * Shared publishing names and JSON settings. ManifestFileName matches
 * BaseManifest.ManifestFileName. JsonOptions maps camelCase JSON to properties and ignores
 * comments, and ParseJsonManifestAsync uses it for every manifest.
 */
using System.Text.Json;

namespace Configurator.Shared.Publishing;

public static class PublishingSettings
{
    public static readonly string ManifestFileName = "manifest.json";
    public static readonly string ConfigurationsFolder = "configurations";

    public static readonly string PlatformConfigurationsZipFileName = "configurations.zip";
    public static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
    {
        PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        ReadCommentHandling = JsonCommentHandling.Skip
    };
}
