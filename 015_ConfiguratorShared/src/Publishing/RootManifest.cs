/*
 * Root manifest data: kind, publish time, version and schema version.
 */
namespace Configurator.Shared.Publishing;

public class RootManifest
{
    public ManifestType ManifestType { get; set; }
    public DateTime PublishTime { get; set; }
    public string? Version { get; set; }
    public int SchemaVersion { get; set; }
}
