using Communication.Base.DiscoveringServices;
using Configurator.Base.Communication;
using Configurator.Core.Communication.CommandExecutors;
using Configurator.Shared.Models;
using MetadataGenerator.Helpers;

namespace Configurator.Core.Services.BackgroundServices;

/// <summary>
/// Asks a discovered port which device answers on it; no answer means it is no tracker.
/// </summary>
public class DeviceIdentifier
{
    private readonly IDeviceRecognizer _deviceRecognizer;
    private readonly IMetadataDocumentsCollector _documentsCollector;

    public DeviceIdentifier(IDeviceRecognizer deviceRecognizer, IMetadataDocumentsCollector documentsCollector)
    {
        _deviceRecognizer = deviceRecognizer;
        _documentsCollector = documentsCollector;
    }

    /// <summary>
    /// Returns null when recognition fails or the port answers without device info, so the caller
    /// treats the port as no tracker. The family is looked up in the loaded configurations by
    /// hardware version. The debug port is carried over as discovered.
    /// </summary>
    public async Task<AvailableDevice?> IdentifyAsync(DiscoveredDevice device, ConnectionType connectionType, CancellationToken ct)
    {
        var info = await _deviceRecognizer.GetDeviceInfoFromPortAsync(device.Address, connectionType, ct);
        if (info.IsFailure || !info.Value.InfoAvailable)
        {
            return null;
        }

        return new AvailableDevice
        {
            PortName = device.Address,
            DebugPortName = device.DebugPortAddress,
            Imei = info.Value.Imei,
            Firmware = info.Value.FirmwareVersionString,
            SpecId = info.Value.SpecId,
            Hwversion = info.Value.HwVersion,
            ConnectionType = connectionType,
            IsAuthorized = info.Value.Authorized,
            DeviceFamily = _documentsCollector.GetDeviceFamily(info.Value.HwVersion),
        };
    }
}
