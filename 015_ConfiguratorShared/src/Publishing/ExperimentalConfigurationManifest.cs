/*
 * Experimental manifest shape in which ManifestType is a plain string, unlike the enum-typed
 * manifests.
 */
namespace Configurator.Shared.Publishing;
public class ExperimentalConfigurationManifest
{
    public string? ManifestType { get; set; }
    public string? Name { get; set; }
    public string? Description { get; set; }
    public string? Uuid { get; set; }
    public string? Location { get; set; }
    public DateTime PublishTime { get; set; }
}
