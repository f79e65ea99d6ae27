using System;
using System.Threading;
using System.Threading.Tasks;
using Communication.Base.Interfaces;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Firmware.Update;
using Configurator.Firmware.Update.Enums;
using Configurator.Firmware.Update.Events;
using Configurator.Firmware.Update.Operations;
using Configurator.Firmware.Update.Operators;
using Configurator.Firmware.Update.Reader;
using Configurator.Shared.Firmware.FirmwareUpdate.EventArgs;
using NLog;

namespace Configurator.Core.Communication.ConnectionManagers.Fmb;

/// <summary>
/// Asks the device whether it takes the firmware, then flashes it with FlashOperation: boot mode,
/// the image in packets and the wait for the device's restart. Every stage of the flash is passed
/// to the state delegate; the battery flag is not used by this family.
/// </summary>
internal class FmbFirmwareUpdate : IFirmwareUpdateManagement
{
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    private readonly ILink _link;

    public FmbFirmwareUpdate(ILink link)
    {
        _link = link;
    }

    public async Task<FirmwareUpdateResult> UpdateFirmware(FirmwareConfiguration configuration, Action<FirmwareUpdatedEventArgs> updateStateDelegate,
        bool worksOnlyFromBattery, CancellationToken ct)
    {
        Log.Info($"Updating device on {_link.Address} with firmware from `{configuration.FilePath}`.");
        var firmware = FirmwareContainerUnpacker.GetFirmwareFrameContainer(configuration);
        if (firmware is null)
        {
            return FirmwareUpdateResult.InvalidFw();
        }

        var device = Device.Create(DeviceType.FMB, configuration.IMEI, configuration.FirmwareVersion, configuration.FirmwareVersion?.ToString());
        try
        {
            // BlueNrg images skip the version check, as they do for FT.
            if (configuration.BlueNrg is not true)
            {
                await ValidateVersionOperator.ValidateVersionAsync(_link, device, firmware, ct).ConfigureAwait(false);
            }
        }
        catch (ValidateVersionException exception)
        {
            return FirmwareUpdateResult.ConvertFromValidateVersionException(exception);
        }

        var events = new FlashOperationEvents();
        events.Notification += (_, _) => updateStateDelegate?.Invoke(new FirmwareUpdatedEventArgs());
        var flash = new FlashOperation(configuration.FilePath, firmware, events, configuration.BlueNrg ? FlashType.BlueNrgFirmware : FlashType.ModemFirmware);
        return FirmwareUpdateResult.WithType(await _link.ExecuteAsync(device, flash, cancellationToken: ct));
    }
}
