using Configurator.Shared.Web;

namespace Configurator.Core.Configuration
{
    /// <summary>
    /// A configuration file as read: the header fields that pick its layout, and its parameter values.
    /// </summary>
    public class ConfigurationFileObject
    {
        public string Version { get; set; }

        public string HwVersion { get; set; }

        public int SpecId { get; set; }

        public List<ParameterObject> ParameterObjects { get; set; } = new();
    }
}
