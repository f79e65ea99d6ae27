namespace Configurator.Core.Options
{
    /// <summary>
    /// Where downloaded cloud configurations are kept: one folder per family, and one per
    /// experimental configuration.
    /// </summary>
    public class CloudConfigurationOptions
    {
        public string PathToCloudConfigurations { get; set; }

        public string PathToExperimentalCloudConfig { get; set; }
    }
}
