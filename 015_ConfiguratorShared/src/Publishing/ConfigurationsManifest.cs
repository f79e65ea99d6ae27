/*
 * Lists platform names and is tagged as the Configurations manifest type.
 */
namespace Configurator.Shared.Publishing;
public class ConfigurationsManifest
{
    public ManifestType ManifestType { get; set; } = ManifestType.Configurations;
    public List<string> PlatformNames { get; set; } = [];
}
