/*
 * Data holder for an external configuration: its name, description and path.
 */
namespace Configurator.Shared.Configuration.ConfigurationInfo
{
    public class ExternalConfigurationInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Path { get; set; }
    }
}
