using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Conventions;
using Configurator.Shared.Device;
using Configurator.Shared.Device.DeviceFeatures;
using Configurator.Shared.DeviceInternalStatuses.Constants;

namespace Configurator.Core.Helpers;

/// <summary>
/// Tells which variants of the status reply the connected device uses: from the status features it
/// reports, its hardware options and its hardware version.
/// </summary>
public class StatusProtocolHelper
{
    private readonly CurrentDevice _currentDevice;

    public StatusProtocolHelper(CurrentDevice currentDevice)
    {
        _currentDevice = currentDevice;
    }

    public bool IsDynamicDoutsSupported => _currentDevice.StatusProtocolFeatures.HasFlag(StatusProtocolFeatures.DynamicDouts);

    public bool TstLockFunctionality => _currentDevice.StatusProtocolFeatures.HasFlag(StatusProtocolFeatures.Tst100LockFunctionality);

    public bool IsHardwareInfoContainsH3 => _currentDevice.HardwareInfo.HardwareOptionValues.Contains("H3");

    public bool IsTatFamily => TatFeatures.AcceptsHwVersion(_currentDevice.HardwareVersion);

    /// <summary>
    /// A reply without the status features or the status protocol version leaves the device's as
    /// they were.
    /// </summary>
    public void UpdateCurrentDeviceWithStatusFeatures(IEnumerable<ResponseValueT<uint, StatusData>> statusData)
    {
        foreach (var status in statusData.Where(s => s.Key == (uint)DeviceInternalStatusIds.StatusFeatures && s.Value != null))
        {
            _currentDevice.StatusProtocolFeatures = (StatusProtocolFeatures)Convert.ToUInt64(status.Value.ConvertedValue);
        }

        foreach (var status in statusData.Where(s => s.Key == (uint)DeviceInternalStatusIds.StatusProtocolVersion && s.Value != null))
        {
            _currentDevice.UpdateProtocolVersion(status.Value.ByteValue);
        }
    }
}
