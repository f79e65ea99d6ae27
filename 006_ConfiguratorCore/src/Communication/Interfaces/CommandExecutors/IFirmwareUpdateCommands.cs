/*
 * Runs a firmware update from a FirmwareConfiguration, reporting each state change through the
 * delegate and returning a FirmwareUpdateResult.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Firmware.Update.Reader;
using Configurator.Shared.Firmware.FirmwareUpdate.EventArgs;

namespace Configurator.Core.Communication.Interfaces.CommandExecutors;

public interface IFirmwareUpdateCommands
{
    Task<FirmwareUpdateResult> UpdateFirmware(FirmwareConfiguration configuration, Action<FirmwareUpdatedEventArgs> updateStateDelegate, CancellationToken ct);
}
