using Configurator.Shared.Device;

namespace Configurator.Core.Communication.Interfaces.ConnectionManagers;

/// <summary>
/// Carries the device info that was just read from a link.
/// </summary>
public class DeviceInfoEventArgs : EventArgs
{
    public DeviceInfoEventArgs(DeviceInfo deviceInfo)
    {
        DeviceInfo = deviceInfo;
    }

    public DeviceInfo DeviceInfo { get; }
}
