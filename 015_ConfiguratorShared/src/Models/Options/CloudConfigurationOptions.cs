namespace Configurator.Shared.Models.Options;

/// <summary>
/// Where configurations downloaded from the cloud are kept.
/// </summary>
public class CloudConfigurationOptions
{
    public string PathToCloudConfigurations { get; set; }

    public string PathToExperimentalCloudConfig { get; set; }
}
