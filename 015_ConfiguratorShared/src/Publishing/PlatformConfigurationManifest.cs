/*
 * Platform manifest whose ManifestType defaults to PlatformConfiguration and whose Location
 * defaults to an empty string rather than null. Both are settable, unlike the overridden
 * ManifestType in the Models manifests.
 */
using Configurator.Shared.Configuration;

namespace Configurator.Shared.Publishing;

public class PlatformConfigurationManifest
{
    public ManifestType ManifestType { get; set; } = ManifestType.PlatformConfiguration;
    public string Location { get; set; } = string.Empty;
    public string? PlatformName { get; set; }
    public DateTime PublishTime { get; set; }
    public string? Version { get; set; }
    public int SchemaVersion { get; set; }
    public Configuration.ConfigurationInfo.CommitInfo? CommitInfo { get; set; }
}
