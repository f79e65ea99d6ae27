using System;
using System.Collections.Generic;
using Configurator.Base.Communication;
using Configurator.Base.Device;
using Configurator.Shared.Conventions;

namespace Configurator.Shared.Device.DeviceFeatures;

/// <summary>
/// What a device line supports, chosen by its hardware version. No per-link timeouts are set, so
/// callers use their defaults; a special file with no path counts as unsupported.
/// </summary>
public abstract class DeviceFeaturesBase : IDeviceFeatures
{
    private static readonly IReadOnlyDictionary<LinkType, int> NoTimeouts = new Dictionary<LinkType, int>();

    protected DeviceFeaturesBase(DeviceInfo deviceInfo)
    {
        DeviceInfo = deviceInfo;
    }

    protected DeviceInfo DeviceInfo { get; }

    public abstract DeviceFamily Family { get; }

    public virtual bool HasStatuses => true;

    public virtual bool SupportsUartBootMode => false;

    public IReadOnlyDictionary<LinkType, int> StoreConfigurationTimeouts => NoTimeouts;

    public IReadOnlyDictionary<LinkType, int> FormatSdCardTimeouts => NoTimeouts;

    public StatusProtocolFeatures GetDefaultStatusProtocolFeatures() => StatusProtocolFeatures.None;

    public virtual string GetFilePath(DeviceFileType fileType) => null;

    protected static bool HasPrefix(string hwVersion, string prefix) =>
        hwVersion?.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase) ?? false;
}

public class FmbFeatures(DeviceInfo deviceInfo) : DeviceFeaturesBase(deviceInfo)
{
    public override DeviceFamily Family => DeviceFamily.FMB;

    /// <summary>
    /// The CAN configuration file's path is this build's: no file of the first commit names it.
    /// </summary>
    public override string GetFilePath(DeviceFileType fileType) =>
        fileType == DeviceFileType.CanConfigFile ? "can_config.bin" : null;
}

public class Fmb640Features(DeviceInfo deviceInfo) : FmbFeatures(deviceInfo)
{
    public static bool AcceptsHwVersion(string hwVersion) => HasPrefix(hwVersion, "FMB64");
}

public class TatFeatures(DeviceInfo deviceInfo) : FmbFeatures(deviceInfo)
{
    public static bool AcceptsHwVersion(string hwVersion) => HasPrefix(hwVersion, "TAT");
}

/// <summary>
/// FT hardware versions start with "ft", as DeviceInfo also reads them.
/// </summary>
public class FtFeatures(DeviceInfo deviceInfo) : DeviceFeaturesBase(deviceInfo)
{
    public static bool AcceptsHwVersion(string hwVersion) => HasPrefix(hwVersion, "ft");

    public override DeviceFamily Family => DeviceFamily.FtFamily;
}
