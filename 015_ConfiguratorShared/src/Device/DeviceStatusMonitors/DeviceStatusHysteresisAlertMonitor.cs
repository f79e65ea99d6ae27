/*
 * Turns a numeric status value into an alert with a band around a threshold, so a value hovering
 * near the threshold does not make the alert flicker. The bounds are computed once in the
 * constructor, and each update compares the value with them and stores the flag under the alert
 * key.
 */
using System.Numerics;
using Configurator.Shared.Models.DeviceStatus;

namespace Configurator.Shared.Device.DeviceStatusMonitors;

public partial class DeviceStatusHysteresisAlertMonitor<TStatus> : DeviceStatusAlertMonitor<TStatus> where TStatus : INumber<TStatus>
{ 
    private readonly TStatus _visibilityThresholdLowerBound;
    private readonly TStatus _visibilityThresholdUpperBound;

    public DeviceStatusHysteresisAlertMonitor(string alertKey, Func<CommonDeviceStatus, TStatus> getStatusValueFunc, TStatus visibilityThreshold, int deviationPercent) :
        base(alertKey, getStatusValueFunc)
    {
        // Example: threshold 12 and deviation 10 give a factor of 0.1 and a deviation of 1.2, so
        // the bounds are 10.8 and 13.2 before conversion.
        var deviationPercentFactor = deviationPercent / (decimal)100;
        var visibilityThresholdDecimal = Convert.ToDecimal(visibilityThreshold);
        var deviationValue = visibilityThresholdDecimal * deviationPercentFactor;
        
        // For an integer TStatus the converted bounds are rounded to whole numbers, so 10.8 and
        // 13.2 become 11 and 13.
        _visibilityThresholdLowerBound = (TStatus) Convert.ChangeType(visibilityThresholdDecimal - deviationValue, typeof(TStatus));
        _visibilityThresholdUpperBound = (TStatus) Convert.ChangeType(visibilityThresholdDecimal + deviationValue, typeof(TStatus));
    }

    /// <summary>
    /// Shows the alert once the value falls below the lower bound and hides it once the value rises
    /// above the upper bound; between the bounds the last visibility stays.
    /// </summary>
    public override void UpdateStatus(DeviceStatusInformation deviceInformationData, CommonDeviceStatus deviceStatus)
    {
        var currentValue = GetStatusValueFunc(deviceStatus);

        if (currentValue < _visibilityThresholdLowerBound)
        {
            LastVisibility = true;
        }
        else if (currentValue > _visibilityThresholdUpperBound)
        {
            LastVisibility = false;
        }

        deviceInformationData.AlertVisibilities[AlertKey] = LastVisibility;
    }
}
