namespace Configurator.Shared.Models.Settings;

/// <summary>
/// Where the parameters of one device kind (hardware version, spec, online or not) are loaded from.
/// </summary>
public class DeviceSettings
{
    public DeviceSettings()
    {
    }

    public DeviceSettings(string hwVersion, int specId, bool online)
    {
        HwVersion = hwVersion;
        SpecId = specId;
        Online = online;
        LoadStatus = online ? ParametersLoadSetting.FromDevice : ParametersLoadSetting.FromDefault;
    }

    public string HwVersion { get; set; }

    public int SpecId { get; set; }

    public bool Online { get; set; }

    public ParametersLoadSetting LoadStatus { get; set; }

    /// <summary>
    /// The configuration file to load when LoadStatus is FromConfig.
    /// </summary>
    public string Path { get; set; }

    public enum ParametersLoadSetting
    {
        FromDefault,
        FromDevice,
        FromConfig
    }
}
