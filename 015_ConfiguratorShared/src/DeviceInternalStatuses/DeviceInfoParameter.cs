/*
 * Device info parameter ids; ProtocolFeatures shares 784 with
 * DeviceStatusParameterId.StatusTransferProtocolFeatures.
 */
namespace Configurator.Shared.DeviceInternalStatuses
{
    public enum DeviceInfoParameter : uint
    {
        ProtocolFeatures = 784,
        ProtocolVersion = 781,
        PowerVoltage = 773,
    }
}
