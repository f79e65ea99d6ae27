using System;

using Configurator.Firmware.Update.Enums;

namespace Configurator.Firmware.Update;

/// <summary>
/// The tracker being flashed, as it identified itself: type, IMEI and firmware version.
/// </summary>
public sealed record Device(DeviceType Type, string IMEI, Version Version, string VersionText)
{
    public static Device Create(DeviceType type, string imei, Version version, string versionText) => new(type, imei, version, versionText);
}
