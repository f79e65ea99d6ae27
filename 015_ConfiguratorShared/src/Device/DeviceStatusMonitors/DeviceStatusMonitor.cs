/*
 * Common contract for monitors that read a device status snapshot and record derived alert state.
 */
using Configurator.Shared.Models.DeviceStatus;

namespace Configurator.Shared.Device.DeviceStatusMonitors;

public abstract class DeviceStatusMonitor
{
    public abstract void UpdateStatus(DeviceStatusInformation deviceInformationData, CommonDeviceStatus deviceStatus);
}
