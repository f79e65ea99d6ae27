using System;
using System.Collections.Generic;
using Configurator.Base.Communication;
using Configurator.Base.Device;
using Configurator.Shared.Conventions;

namespace Configurator.Shared.Device.DeviceFeatures;

/// <summary>
/// What a device line supports, chosen by its hardware version. No per-link timeouts are set, so
/// callers use their defaults, and no special file path is known, so those files count as
/// unsupported.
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

    public string GetFilePath(DeviceFileType fileType) => null;

    protected static bool HasPrefix(string hwVersion, string prefix) =>
        hwVersion?.StartsWith(prefix, StringComparison.InvariantCultureIgnoreCase) ?? false;
}

public class FmbFeatures(DeviceInfo deviceInfo) : DeviceFeaturesBase(deviceInfo)
{
    public override DeviceFamily Family => DeviceFamily.FMB;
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
