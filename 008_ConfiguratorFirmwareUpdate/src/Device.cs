using System;

using Configurator.Firmware.Update.Enums;

namespace Configurator.Firmware.Update;

/// <summary>
/// The tracker being flashed, as it identified itself: type, IMEI and firmware version.
/// </summary>
public sealed class Device
{
    private Device(DeviceType type, string imei, Version version, string versionText)
    {
        Type = type;
        IMEI = imei;
        Version = version;
        VersionText = versionText;
    }

    public DeviceType Type { get; }

    public string IMEI { get; }

    public Version Version { get; }

    public string VersionText { get; }

    public static Device Create(DeviceType type, string imei, Version version, string versionText) => new(type, imei, version, versionText);
}
