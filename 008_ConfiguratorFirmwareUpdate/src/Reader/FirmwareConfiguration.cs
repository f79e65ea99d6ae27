using System;

namespace Configurator.Firmware.Update.Reader;

/// <summary>
/// What one update takes: the firmware file and the identity of the device it is meant for.
/// </summary>
public sealed class FirmwareConfiguration
{
    public FirmwareConfiguration(string filePath, string imei, Version firmwareVersion, bool supportXimMinification, bool blueNrg)
    {
        FilePath = filePath;
        IMEI = imei;
        FirmwareVersion = firmwareVersion;
        SupportXimMinification = supportXimMinification;
        BlueNrg = blueNrg;
    }

    public string FilePath { get; }

    public string IMEI { get; }

    public Version FirmwareVersion { get; }

    public bool SupportXimMinification { get; }

    /// <summary>
    /// The file is an image for the Bluetooth chip.
    /// </summary>
    public bool BlueNrg { get; }
}
