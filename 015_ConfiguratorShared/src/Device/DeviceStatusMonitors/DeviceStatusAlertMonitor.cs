/*
 * Base for alert monitors that read one typed value from the common device status and set the
 * alert's visibility under a fixed key.
 */
using Configurator.Shared.Models.DeviceStatus;

namespace Configurator.Shared.Device.DeviceStatusMonitors;

public abstract class DeviceStatusAlertMonitor<TStatus> : DeviceStatusMonitor
{
    protected readonly Func<CommonDeviceStatus, TStatus> GetStatusValueFunc;
    protected readonly string AlertKey;
    /// <summary>
    /// Kept between updates so that subclasses can leave the alert unchanged.
    /// </summary>
    protected bool LastVisibility;

    protected DeviceStatusAlertMonitor(string alertKey, Func<CommonDeviceStatus, TStatus> getStatusValueFunc)
    {
        GetStatusValueFunc = getStatusValueFunc;
        AlertKey = alertKey;
    }
}
