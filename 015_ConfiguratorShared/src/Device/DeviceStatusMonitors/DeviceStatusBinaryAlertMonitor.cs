/*
 * Shows or hides an alert when the monitored value equals one of the configured on or off values,
 * and keeps the previous state for any other value.
 */
using Configurator.Shared.Models.DeviceStatus;

namespace Configurator.Shared.Device.DeviceStatusMonitors;

public class DeviceStatusBinaryAlertMonitor<TStatus> : DeviceStatusAlertMonitor<TStatus>
{
    private readonly OnOffValues<TStatus> _onOffValues;

    public DeviceStatusBinaryAlertMonitor(string alertKey, Func<CommonDeviceStatus, TStatus> getStatusValueFunc, OnOffValues<TStatus> onOffValues) : base(alertKey, getStatusValueFunc)
    {
        _onOffValues = onOffValues;
    }

    public override void UpdateStatus(DeviceStatusInformation deviceInformationData, CommonDeviceStatus deviceStatus)
    {
        var currentValue = GetStatusValueFunc(deviceStatus);

        // On values are checked first, so a value listed as both on and off turns the alert on.
        if (_onOffValues.OnValues.Any((onValue) => onValue.Equals(currentValue)))
        {
            LastVisibility = true;
        }
        else if (_onOffValues.OffValues.Any((offValue) => offValue.Equals(currentValue)))
        {
            LastVisibility = false;
        }

        // Written on every update, so the key exists even before any match; the flag starts false.
        deviceInformationData.AlertVisibilities[AlertKey] = LastVisibility;
    }
}
