/*
 * Runs a firmware update for the connected device. It builds an update configuration from the
 * given file path and the shared CurrentDevice's IMEI, firmware version and XIM minification flag,
 * then passes it to the communication layer together with the progress delegate and cancellation
 * token.
 */
namespace Configurator.Core.Services;

using Communication.Interfaces.CommandExecutors;
using Configurator.Firmware.Update.Reader;
using Configurator.Shared.Device;
using Configurator.Shared.Firmware.FirmwareUpdate.EventArgs;

public class FirmwareUpdateService
{
    private readonly CurrentDevice _currentDevice;
    private readonly ICommunication _communication;

    public FirmwareUpdateService(CurrentDevice currentDevice, ICommunication communication)
    {
        _currentDevice = currentDevice;
        _communication = communication;
    }

    public async Task<FirmwareUpdateResult> UpdateFirmware(string path, Action<FirmwareUpdatedEventArgs> updateStateDelegate, CancellationToken ct)
    {
        // The last constructor flag is always false here.
        var configuration = new FirmwareConfiguration(path, _currentDevice.Imei, _currentDevice.FirmwareVersion, _currentDevice.SupportXimMinification, false);

        return await _communication.Firmware.UpdateFirmware(configuration, updateStateDelegate, ct);
    }
}
