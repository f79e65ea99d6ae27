using Configurator.Firmware.Update.Reader;
using Configurator.Shared.Firmware.FirmwareUpdate.EventArgs;

namespace Configurator.Core.Communication.Interfaces.ConnectionManagers;

/// <summary>
/// Management for device firmware update related commands.
/// </summary>
public interface IFirmwareUpdateManagement
{
    /// <summary>
    /// Updates firmware using provided device configuration
    /// </summary>
    /// <param name="configuration"></param>
    /// <param name="updateStateDelegate">FMW progress, completion status delegate.</param>
    /// <param name="worksOnlyFromBattery"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    /// <exception cref="UartBootModeStatusForFirmwareUpdateException"></exception>
    /// <exception cref="UnsuccessfulAttemptException"></exception>
    /// <exception cref="IoResetException"></exception>
    /// <exception cref="CommandSendingException"></exception>
    /// <exception cref="CommandExpectedResponseException"></exception>
    Task<FirmwareUpdateResult> UpdateFirmware(FirmwareConfiguration configuration, Action<FirmwareUpdatedEventArgs> updateStateDelegate, bool worksOnlyFromBattery, CancellationToken ct);
}
