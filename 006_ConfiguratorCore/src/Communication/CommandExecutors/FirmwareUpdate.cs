using System.Threading;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Firmware.Update.Reader;
using Configurator.Shared.Asynchronous;
using Configurator.Shared.Firmware.FirmwareUpdate;
using Configurator.Shared.Firmware.FirmwareUpdate.EventArgs;
using Configurator.Shared.Device;
using Configurator.Shared.Web;
using NLog;


namespace Configurator.Core.Communication.CommandExecutors;

// ReSharper disable once InconsistentNaming
internal class FirmwareUpdate : IFirmwareUpdateCommands
{
    /// <summary>
    /// Runs a firmware update under the command guard after checking the device's UART boot state,
    /// and marks the device as updating while it runs.
    /// </summary>
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
    private readonly IConnectionManagerUser _connectionManager;
    private readonly AsyncSemaphoreGuard _commandGuard;
    private readonly CurrentDevice _currentDevice;
    private readonly Internal _intern;

    public FirmwareUpdate(
        IConnectionManagerUser connectionManager,
        AsyncSemaphoreGuard commandGuard,
        CurrentDevice currentDevice,
        Internal intern)
    {
        _connectionManager = connectionManager;
        _commandGuard = commandGuard;
        _currentDevice = currentDevice;
        _intern = intern;
    }

    public async Task<FirmwareUpdateResult> UpdateFirmware(
        FirmwareConfiguration configuration,
        Action<FirmwareUpdatedEventArgs> updateStateDelegate,
        CancellationToken ct)
    {
        Logger.Info("Starting firmware update...");
        FirmwareUpdateResult result = await _commandGuard.RunAsync(
            async () => await UpdateFirmwareInternal(configuration, updateStateDelegate, ct),
            nameof(UpdateFirmware));
        Logger.Info($"Firmware update finished: {result.Type}.");
        return result;
    }

    private async Task<FirmwareUpdateResult> UpdateFirmwareInternal(
        FirmwareConfiguration configuration,
        Action<FirmwareUpdatedEventArgs> updateStateDelegate,
        CancellationToken ct)
    {
        // Re-entry is treated as a programming error and throws instead of returning a result, so
        // callers must not start a second update.
        if (_currentDevice.FirmwareUpdateInProgress)
        {
            throw new InvalidOperationException("Firmware update already in progress...");
        }

        Result<IConnectionManager> connectionResult = _connectionManager.Get();
        if (connectionResult.IsFailure)
        {
            Logger.Debug("Failed to get connection manager.");
            return FirmwareUpdateResult.UpdateFailed();
        }
        IConnectionManager connectionManager = connectionResult.Value;

        if (_currentDevice.DeviceFeatures.SupportsUartBootMode)
        {
            Logger.Info("Checking UART boot mode status.");
            Result<UartBootModeStatusType> uartBootStatusResult = await connectionManager.Status.GetUartBootModeStatus(ct);
            if (uartBootStatusResult.IsFailure)
            {
                Logger.Info($"Failed to chect UART boot mode status: {uartBootStatusResult.Error}");
                return FirmwareUpdateResult.UpdateFailed();
            }
            Logger.Info($"UART boot mode status is {uartBootStatusResult.Value}.");
            // Statuses not listed, Ok among them, let the update go ahead. Each of the
            // others maps to a specific refusal result without touching the device's update flag.
            switch (uartBootStatusResult.Value)
            {
                case UartBootModeStatusType.Ok: // Do nothing, drink tea.
                    break;

                case UartBootModeStatusType.FotaRunning:
                    return FirmwareUpdateResult.FotaRunning();

                case UartBootModeStatusType.NoSdCard:
                    return FirmwareUpdateResult.NoSdCard();

                case UartBootModeStatusType.AnotherPortRunning:
                    return FirmwareUpdateResult.AnotherPortRunning();

                case UartBootModeStatusType.NoFreeSpace:
                    return FirmwareUpdateResult.NoFreeSpace();
            }
        }

        // Checked again because the boot-mode query above awaits, and the flag could have changed
        // while it ran.
        if (_currentDevice.FirmwareUpdateInProgress)
        {
            throw new InvalidOperationException("Firmware update already in progress...");
        }

        _currentDevice.FirmwareUpdateInProgress = true;
        // The value is preset to NotAcceptedUnknown so that an exception thrown by the update
        // leaves a non-Success type, and the finally block then clears the flag.
        var firmwareUpdateResult = FirmwareUpdateResult.NotAcceptedUnknown();
        try
        {
            firmwareUpdateResult = await connectionManager.FirmwareUpdate.UpdateFirmware(
                configuration,
                updateStateDelegate,
                _currentDevice.WorksFromBatteryOnly,
                ct);

            Logger.Info($"Firmware update result: {firmwareUpdateResult.Type}, " +
                        $"is authorized: {_currentDevice.CurrentInfo.Authorized}");

            // Disconnects after every completed update, successful or not, so the device is always
            // reconnected fresh afterwards.
            await _intern.DisconnectAsyncCommand(ct);

            // If FM3x00 is authorized at this point, that means that firmware update
            // was successful, and now if user reconnects to this device, configurator
            // should not know anything about its previous authentication.
            if (firmwareUpdateResult.Type != FirmwareUpdateResultType.Success ||
                _currentDevice.DeviceFamily != Base.Device.DeviceFamily.FM3X00 ||
                _currentDevice.CurrentInfo.Authorized is false)
            {
                return firmwareUpdateResult;
            }

            // The saved keywords and authorized state are cleared only for an FM3X00 that reported
            // Success while authorized.
            _currentDevice.Keyword = null;
            _currentDevice.RecoveryKeyword = null;
            _currentDevice.CurrentInfo.Authorized = false;

            // We give device some time to reset its keyword and set it to empty string.
            await Task.Delay(1100,
                ct).ConfigureAwait(false); // tuned to match fm tested scenario where everything was working properly
            return firmwareUpdateResult;
        }
        finally
        {
            // After a Success the flag stays set, so a further update on this CurrentDevice throws
            // until something else clears the flag.
            if (firmwareUpdateResult.Type is not FirmwareUpdateResultType.Success)
            {
                _currentDevice.FirmwareUpdateInProgress = false;
            }
        }
    }
}
