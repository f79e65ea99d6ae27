/*
 * Updates an FT device's firmware in several steps. It unpacks the firmware container, then
 * identifies the device while the connection context is stopped, checks its IMEI against the
 * configuration and, unless BlueNrg is true, validates the version. Next it reopens the link if
 * needed, uploads the image as a Firmware file and closes the link. A loop then waits for the
 * device to flash, waits for it to arrive and checks the IMEI again, retrying while device info
 * cannot be read. Each Stop of the context is paired with a Start in a finally block, so the
 * listener resumes even when validation throws.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Communication.Base.Interfaces;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Firmware.Update;
using Configurator.Firmware.Update.Operators;
using Configurator.Firmware.Update.Reader;
using Configurator.FtCommon;
using Configurator.Shared.Device;
using Configurator.Shared.Firmware.FirmwareUpdate.EventArgs;
using Configurator.Shared.Web;
using EnsureThat;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.Core.Communication.ConnectionManagers.Ft
{
    internal class FtFirmwareUpdate : IFirmwareUpdateManagement
    {
        /// <summary>
        /// Each pass of the post-upload loop waits this long before it checks for arrival, so the
        /// first IMEI check comes no sooner than 30 s after the upload.
        /// </summary>
        private const int DelayAfterFwImageSentMs = 30000;
        /// <summary>
        /// This is passed as the first argument to WaitForArrivalAsync on each pass of the loop.
        /// </summary>
        private const int DelayBetweenArrivalChecksMs = 3000;
        
        /// <summary>
        /// The link carries the text identification, and it is reopened, closed and waited on for
        /// arrival around the upload; its Address appears in the log lines.
        /// </summary>
        private readonly ILink _link;
        private readonly FtConnectionContext _connectionContext;
        private readonly IDeviceInfoManagement _deviceInfoManagement;

        public FtFirmwareUpdate(ILink link, FtConnectionContext connectionContext, IDeviceInfoManagement deviceInfoManagement)
        {
            _link = link;
            _connectionContext = EnsureArg.IsNotNull(connectionContext, nameof(connectionContext));
            _deviceInfoManagement = EnsureArg.IsNotNull(deviceInfoManagement, nameof(deviceInfoManagement));
        }

        public async Task<FirmwareUpdateResult> UpdateFirmware(FirmwareConfiguration configuration, Action<FirmwareUpdatedEventArgs>? updateStateDelegate,
            bool worksOnlyFromBattery, CancellationToken ct)
        {
            return await UpdateFirmwareInternal(configuration, ct);
        }

        private async Task<FirmwareUpdateResult> UpdateFirmwareInternal(FirmwareConfiguration configuration,
            CancellationToken ct)
        {
            Log.Info($"Updating device on {_link.Address} with firmware from `{configuration.FilePath}`.");

            // A null container ends the update with InvalidFw before any traffic reaches the
            // device.
            var firmware = FirmwareContainerUnpacker.GetFirmwareFrameContainer(configuration);
            if (firmware is null)
            {
                return FirmwareUpdateResult.InvalidFw();
            }

            try
            {
                // The identification and the update query are text on the link, not TMS frames:
                // the context stops listening while they run, or its listener takes their replies.
                _connectionContext.Stop();
                // This throws ValidateVersionException on an identification failure or an IMEI
                // mismatch, and those are turned into results below. A DeviceNotConnectedException
                // is not caught here and leaves UpdateFirmware.
                var device = await ValidateDeviceInfoAsync(configuration.IMEI, ct);
                if (configuration.BlueNrg is not true)
                {
                    await ValidateVersionOperator.ValidateVersionAsync(_link, device, firmware, ct).ConfigureAwait(false);
                }
                
            }
            catch (ValidateVersionException exception)
            {
                return FirmwareUpdateResult.ConvertFromValidateVersionException(exception);
            }
            finally
            {
                _connectionContext.Start();
            }

            // The update query closes the link, so it is opened again for the upload.
            if (!_link.Connected)
            {
                await _link.TryReopenAsync(ct);
            }

            // No device path is given; only FileType.Firmware identifies the upload.
            var firmwareSendResult = await _connectionContext.UploadFileAsync(FileType.Firmware, null, firmware.Image, ct);

            // A failed upload is logged and returned as FwUpdateError carrying the context's error
            // text, and the link stays open.
            if (firmwareSendResult.IsFailure)
            {
                Log.Error(firmwareSendResult.Error);
                return FirmwareUpdateResult.WithType(Configurator.Shared.Firmware.FirmwareUpdate.FirmwareUpdateResultType.FwUpdateError, firmwareSendResult.Error);
            }

            // Closing here means GetDeviceInfoAsync must reopen the link after arrival, since it
            // reopens whenever Connected is not true.
            _link.Close();

            // The Cancelled result is reached only when cancellation is seen at this test.
            // Cancellation during Task.Delay instead throws OperationCanceledException to the
            // caller.
            while (!ct.IsCancellationRequested)
            {
                Log.Info($"Firmware image was sent to the device. {DelayAfterFwImageSentMs} ms for device to flash.");
                await Task.Delay(DelayAfterFwImageSentMs, ct);

                Log.Debug($"Checking for device arrival after firmware update in {DelayBetweenArrivalChecksMs} ms intervals.");
                // If no arrival is reported, the update ends at once with FwUpdateInvalidIMEICheck
                // and is not retried.
                if (!await _link.WaitForArrivalAsync(DelayBetweenArrivalChecksMs, ct))
                {
                    Log.Error("Failed to reconnect to the device.");
                    return FirmwareUpdateResult.WithType(Configurator.Shared.Firmware.FirmwareUpdate.FirmwareUpdateResultType.FwUpdateInvalidIMEICheck);
                }

                try
                {
                    Log.Info("Device reconnected to the port " + _link.Address + ". Checking IMEI...");

                    // The context is stopped again for the text identification, and the finally
                    // block restarts it on success, retry or error alike.
                    _connectionContext.Stop();
                    await ValidateDeviceInfoAsync(configuration.IMEI, ct);
                    
                    Log.Info("Firmware update finished, device is reconnected to " + _link.Address + ".");
                    return FirmwareUpdateResult.Ok();
                }
                catch (DeviceNotConnectedException)
                {
                    Log.Debug(() => "Could not get device info, will retry");
                    // Retrying means another full 30 s wait followed by another arrival check, so
                    // reconnect failures repeat until cancellation.
                    continue;
                }
                catch (ValidateVersionException exception)
                {
                    return FirmwareUpdateResult.ConvertFromValidateVersionException(exception);
                }
                finally
                {
                    _connectionContext.Start();
                }
            }

            Log.Error("Firmware update has timed out.");
            return FirmwareUpdateResult.Cancelled();
        }
        /// <summary>
        /// The device is confirmed in two steps. A failed info Result becomes IdentificationFailed,
        /// and an IMEI that differs by ordinal string comparison becomes DifferentDeviceType (for
        /// example, "...123" against "...124"). Both are thrown as ValidateVersionException.
        /// </summary>
        private async Task<Configurator.Firmware.Update.Device> ValidateDeviceInfoAsync(string originalImei, CancellationToken cancellationToken)
        {
         
            var fromDeviceResult = await GetDeviceInfoAsync(cancellationToken);
            if (fromDeviceResult.IsFailure)
            {
                throw new ValidateVersionException(ValidateVersionError.IdentificationFailed);
            }

            var fromDevice = fromDeviceResult.Value;

            if (fromDevice.IMEI != originalImei)
            {
                Log.Error($"Provided IMEI (`{originalImei}`) does not match device IMEI (`{fromDevice.IMEI}`)");
                throw new ValidateVersionException(ValidateVersionError.DifferentDeviceType);

            }

            return fromDevice;

        }

        private async Task<Result<Firmware.Update.Device>> GetDeviceInfoAsync(CancellationToken cancellationToken)
        {
            // A closed link is reopened first. If the reopen fails, DeviceNotConnectedException is
            // thrown, which the post-upload loop treats as "retry".
            if (_link.Connected is not true)
            {
                var reconnect = await _link.TryReopenAsync(cancellationToken).ConfigureAwait(false);
                if (reconnect.IsFailure)
                {
                    throw new DeviceNotConnectedException();
                }
            }

            // A failed info query also throws DeviceNotConnectedException, so it too is retried
            // after the upload rather than ending the update.
            var ftDeviceInfoResult = await _deviceInfoManagement.GetFtDeviceInfo(cancellationToken);
            if (ftDeviceInfoResult.IsFailure)
            {
                throw new DeviceNotConnectedException();

            }

            var ftDeviceInfo = ftDeviceInfoResult.Value;
            

            // The single FirmwareVersion value supplies both the version and, through ToString,
            // the version text.
            var device = Firmware.Update.Device.Create(Configurator.Firmware.Update.Enums.DeviceType.Ft, ftDeviceInfo.Imei, ftDeviceInfo.FirmwareVersion, ftDeviceInfo.FirmwareVersion.ToString());

            // An empty version text or IMEI returns a failed Result instead of throwing.
            // ValidateDeviceInfoAsync turns that into IdentificationFailed, which ends the update
            // instead of retrying it.
            if (string.IsNullOrEmpty(device.VersionText) || string.IsNullOrEmpty(device.IMEI) || device.Type == Configurator.Firmware.Update.Enums.DeviceType.Unknown)
            {
                return Result.Fail<Firmware.Update.Device>(StaticResources.Resources.UnableToGetDeviceInfo);
            }

            return Result.Ok(device);
        }
private static readonly NLog.Logger Log = NLog.LogManager.GetCurrentClassLogger();
    }
}
