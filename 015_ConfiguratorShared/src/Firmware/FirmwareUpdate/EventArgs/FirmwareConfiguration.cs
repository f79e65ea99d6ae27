namespace Configurator.Shared.Firmware.FirmwareUpdate.EventArgs;

/// <summary>
/// What a firmware update needs to know: the image file and the device it is meant for.
/// </summary>
public class FirmwareConfiguration
{
    public FirmwareConfiguration(string filePath, string imei, string firmwareVersion, bool supportXimMinification,
        bool blueNrg)
    {
        FilePath = filePath;
        IMEI = imei;
        FirmwareVersion = firmwareVersion;
        SupportXimMinification = supportXimMinification;
        BlueNrg = blueNrg;
    }

    public string FilePath { get; }

    public string IMEI { get; }

    /// <summary>
    /// The firmware version the device runs now.
    /// </summary>
    public string FirmwareVersion { get; }

    public bool SupportXimMinification { get; }

    /// <summary>
    /// True for a Bluetooth chip image, which skips the version check.
    /// </summary>
    public bool BlueNrg { get; }
}
