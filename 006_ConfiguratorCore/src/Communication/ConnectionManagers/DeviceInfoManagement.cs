/*
 * Reads a device's identity information over a shared STP link and adds details that depend on the
 * device family. GetDeviceInfo works on a link that is already open: it sends the info query under
 * the link guard, then either reads FT authorization or probes FMB Bluetooth and status
 * parameters. GetDeviceInfoFromPort opens the link to a target itself, turns the device log off,
 * queries and enriches the info, and closes the link in a finally block. Both paths send the query
 * through GetDeviceInfoInternal, which reads one reply with a timeout and parses it by its text
 * prefix. Every successful parse raises DeviceInfoWasRead.
 */
using Communication.Base.Interfaces;
using CommunicationWrapper;
using Configurator.Base.Asynchronous;
using Configurator.Base.Communication;
using Configurator.Base.Communication.Commands;
using Configurator.Base.Device;
using Configurator.Base.Functional;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.FtCommon;
using Configurator.Logging.Base;
using Configurator.Shared.Asynchronous;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Commands;
using Configurator.Shared.Communication.Commands.AdvancedCommands;
using Configurator.Shared.Communication.Responses;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Configuration;
using Configurator.Shared.Conventions;
using Configurator.Shared.Device;
using Configurator.Shared.Device.DeviceFeatures;
using Configurator.Shared.Helpers.Enums;
using Configurator.Shared.Web;
using EnsureThat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Configurator.StaticResources;

namespace Configurator.Core.Communication.ConnectionManagers
{
    internal partial class DeviceInfoManagement : IDeviceInfoManagement
    {
        /// <summary>
        /// Raised by GetDeviceInfoInternal and GetFtDeviceInfo right after parsing. This happens
        /// before any Bluetooth or status details are added, so subscribers get the same DeviceInfo
        /// instance before those properties are filled in.
        /// </summary>
        public event EventHandler<DeviceInfoEventArgs> DeviceInfoWasRead;
        private readonly IStpLink _link;
        /// <summary>
        /// Serializes use of the link. GetDeviceInfo takes it, but GetDeviceInfoFromPort and
        /// GetFtDeviceInfo use the link without it.
        /// </summary>
        private readonly AsyncSemaphoreGuard _linkGuard;
        /// <summary>
        /// Base timeout in milliseconds. One fifth of it bounds the read that follows the
        /// disable-log command, and the full value goes to FmbInternalCommands.
        /// </summary>
        private readonly int _timeout;
        private readonly FtConnectionContext _ftConnectionContext;
        /// <summary>
        /// Timeout for reading the info reply: a fixed 2000 ms on COM links, otherwise the base
        /// timeout.
        /// </summary>
        private readonly int _getInfoTimeout;
        /// <summary>
        /// Reads the LVCAN and TETRA status parameters during FMB enrichment.
        /// </summary>
        private readonly Fmb.FmbInternalCommands _fmbInternalCommands;
        private readonly ILogger _logger;
        /// <summary>
        /// Read once at construction; it gates the connect and close debug messages in
        /// GetDeviceInfoFromPort.
        /// </summary>
        private readonly bool _isDiscoveryLoggingEnabled;

        /// <summary>
        /// Only link and linkGuard are checked for null; the remaining arguments are stored or used
        /// as given.
        /// </summary>
        public DeviceInfoManagement(IStpLink link, AsyncSemaphoreGuard linkGuard, ILoggerFactory loggerFactory, int timeout, FtConnectionContext ftConnectionContext, IDynamicFeaturesChecker featuresChecker)
        {
            _link = EnsureArg.IsNotNull(link, nameof(link));
            _linkGuard = EnsureArg.IsNotNull(linkGuard, nameof(linkGuard));
            _timeout = timeout;
            _ftConnectionContext = ftConnectionContext;
            // For example, a timeout of 10000 gives 10000 ms on a network link but 2000 ms on a
            // COM link.
            _getInfoTimeout = _link.LinkType == LinkType.COM ? 2000 : _timeout;
            var commandFactory = new CommandFactory();
            // The internal command set is pinned to protocol version 1.0 here, whatever the device
            // later reports.
            commandFactory.UpdateProtocolVersion(new System.Version(1, 0));
            _fmbInternalCommands = new Fmb.FmbInternalCommands(link, commandFactory, loggerFactory, timeout);
            _logger = loggerFactory.GetLogger(this);
            _isDiscoveryLoggingEnabled = featuresChecker.HasFeatureFlag(DynamicFeature.AllowDeviceDiscoveryLogging);
        }

        /// <summary>
        /// The info read runs under the link guard; the FT authorization step runs after the guard
        /// is released. An FMB device's Bluetooth and status probes are read too, under the guard
        /// again, as on a port opened for the info, since the device is initialized from this info.
        /// </summary>
        public async Task<Result<DeviceInfo>> GetDeviceInfo(bool readFtAuthorization, CancellationToken cancellationToken)
        {
            // If GetDeviceInfoInternal fails, the continuation is skipped and that failure is
            // returned unchanged.
            return await _linkGuard.RunAsync(() => GetDeviceInfoInternal(cancellationToken), nameof(GetDeviceInfo))
                .OnSuccess(async (deviceInfo) =>
            {
                // The family decided here selects which enrichment runs next.
                var features = DeviceFeaturesFactory.Create(deviceInfo);

                // Authorization is read only when the caller asks for it and the device belongs to
                // the FT family.
                if (readFtAuthorization && features.Family == DeviceFamily.FtFamily)
                    return await ReadAuthorizationInfo(deviceInfo, cancellationToken);

                // Every non-FT device takes the guard again for the extra probes.
                // ReadExtraFmbDeviceInfoAsync always returns Ok, so a failed probe never fails
                // this call.
                if (features.Family != DeviceFamily.FtFamily)
                    return await _linkGuard.RunAsync(() => ReadExtraFmbDeviceInfoAsync(deviceInfo, cancellationToken), nameof(GetDeviceInfo));

                // Reached only by an FT device when the caller did not ask for authorization.
                return Result.Ok(deviceInfo);
            });
        }

        /// <summary>
        /// Opens and closes the link itself, so it must not run while a link already exists. The
        /// caller name is filled in by the compiler and appears only in log text.
        /// </summary>
        public async Task<Result<DeviceInfo>> GetDeviceInfoFromPort(string target, CancellationToken cancellationToken, [CallerMemberName] string caller = "")
        {
            // Returns before the try block, so an existing link is neither reused nor closed.
            if (_link.LinkCreated)
                return Result.Fail<DeviceInfo>(string.Format(Resources.TriedToGetInfoFromButLinkIsAlreadyBusyFmt0, target));

            // Starts as a generic failure so the log in the finally block has a value even when
            // OpenAsync or the info read throws.
            Result<DeviceInfo> deviceInfoResult = Result.Fail<DeviceInfo>(Resources.UnexpectedError);
            _logger.Debug(_isDiscoveryLoggingEnabled, () => $"Connecting to {target}, caller [{caller}].");

            Result openResult;
            Result<DeviceInfo> getInfoResult;

            try
            {
                // Exceptions, including cancellation, propagate to the caller after the finally
                // block closes the link.
                openResult = await _link.OpenAsync(target, cancellationToken);

                if (openResult.IsFailure)
                {
                    _logger.Debug(_isDiscoveryLoggingEnabled, () => $"Failed to get device info from {target}: {openResult.Error}, caller [{caller}].");
                    deviceInfoResult = Result.Fail<DeviceInfo>(string.Format(Resources.FailedToGetDeviceInfoFromFmt1, target, openResult.Error));
                }
                else
                    deviceInfoResult = getInfoResult = await GetDeviceInfoAfterPortOpen(cancellationToken);
            }
            finally
            {
                _logger.Debug(_isDiscoveryLoggingEnabled, () => $"Closing {target}, got device info: {deviceInfoResult.IsSuccess}, caller [{caller}].");
                // Runs on every outcome once the try block is entered, including exceptions.
                _link.Close();
            }

            return deviceInfoResult;
        }

        /// <summary>
        /// Sends only the TMS info command, without the link guard, and reads the reply with the
        /// same timeout and parser as GetDeviceInfoInternal.
        /// </summary>
        public async Task<Result<DeviceInfo>> GetFtDeviceInfo(CancellationToken cancellationToken)
        {
            // The parser still picks the FMB format if the reply does not begin with "TMS ".
            var result = await _link.FmbWriteAsync(TmsInfoCommand.Default, cancellationToken)
                 .OnSuccess(async () => await ReadResponseFromDeviceAsync(_getInfoTimeout, cancellationToken))
                 .OnSuccess((infoResponse) => GetDeviceInfoValues(infoResponse).ToResult(Resources.FailedToGetInfo));

            if (result.IsSuccess)
            {
                DeviceInfoWasRead?.Invoke(this, new DeviceInfoEventArgs(result.Value));
                return result;
            }
            // Any failure in the chain is replaced by one generic message, so the specific error
            // is lost.
            return Result.Fail<DeviceInfo>(Resources.CouldNotGetDeviceInfo);
        }

        /// <summary>
        /// Order: turn the device log off, drain its reply, query the info, then branch by family.
        /// Only the FMB branch turns the log back on.
        /// </summary>
        private async Task<Result<DeviceInfo>> GetDeviceInfoAfterPortOpen(CancellationToken cancellationToken)
        {
            // If this write fails, the method stops before any info query.
            var sendDisableLogCommand = await _link.FmbWriteAsync(DisableLogCommand.Default, cancellationToken);
            if (sendDisableLogCommand.IsFailure)
            {
                _logger.Debug(() => $"Failed to get device info from {_link.Address}: {sendDisableLogCommand.Error}.");
                return Result.Fail<DeviceInfo>(string.Format(Resources.FailedToGetDeviceInfoFromFmt1, _link.Address, sendDisableLogCommand.Error));
            }

            // For example, a base timeout of 5000 ms allows 1000 ms to drain the reply.
            var readDisableLogTimeout = _timeout / 5;

            _logger.Trace(() => $"Reading response to DisableLogCommand from {_link.Address} with {readDisableLogTimeout} ms timeout.");
            var disableLogRunner = new TaskRunnerWithTimeout(readDisableLogTimeout);
            // Whatever is read here is discarded. A timeout is only logged and does not count as a
            // failure.
            await disableLogRunner.RunAsync<Maybe<Response>>(token => _link.ReadToExpectedEndAsync(null, token), cancellationToken);
            if (!disableLogRunner.TimedOut)
            {
                _logger.Trace(() => "Finished reading response to DisableLogCommand from " + _link.Address + ".");
            }
            else
            {
                _logger.Trace(() => "Timed out reading response to DisableLogCommand from " + _link.Address + ".");
            }

            // The drain step ignores timeouts, so a cancellation is raised here, before the info
            // query is sent.
            cancellationToken.ThrowIfCancellationRequested();

            var infoResult = await GetDeviceInfoInternal(cancellationToken);
            if (infoResult.IsFailure)
                return infoResult;

            // An FT device gets authorization read and the link closed at this point; the device
            // log is not turned back on.
            if (DeviceFeaturesFactory.Create(infoResult.Value).Family == DeviceFamily.FtFamily)
            {
                infoResult = await ReadAuthorizationInfo(infoResult.Value, cancellationToken);
                _link.Close();
                return infoResult;
            }

            // Always Ok, because ReadExtraFmbDeviceInfoAsync records probe failures only in logs
            // or leaves the properties unset.
            var fmbDeviceResult = await ReadExtraFmbDeviceInfoAsync(infoResult.Value, cancellationToken);

            _logger.Debug(() => "Reenabling device log.");
            // The result of this write is ignored; the enrichment result is returned even if
            // turning the log back on fails.
            await _link.FmbWriteAsync(EnableLogCommand.Default, cancellationToken);

            return fmbDeviceResult;
        }

        /// <summary>
        /// Joins the FMB and TMS info commands so a single write queries both formats. The one
        /// reply is then told apart by its prefix.
        /// </summary>
        private readonly static ICommand CombinedCfgInfoCommand = CombinedCommand.StaticJoin(FmbInfoCommand.Default, TmsInfoCommand.Default);

        private async Task<Result<DeviceInfo>> GetDeviceInfoInternal(CancellationToken cancellationToken)
        {
            //  Used asynchronous call because send method can work for a long time.
            _logger.Debug(() => "Getting device info from " + _link.Address);
            // A parse that yields nothing becomes FailedToGetInfo at this step, but any failure is
            // later replaced by CouldNotGetDeviceInfo.
            var result = await _link.FmbWriteAsync(CombinedCfgInfoCommand, cancellationToken)
                .OnSuccess(async () => await ReadResponseFromDeviceAsync(_getInfoTimeout, cancellationToken))
                .OnSuccess((infoResponse) => GetDeviceInfoValues(infoResponse).ToResult(Resources.FailedToGetInfo));

            if (result.IsSuccess)
            {
                DeviceInfoWasRead?.Invoke(this, new DeviceInfoEventArgs(result.Value));
                return result;
            }
            return Result.Fail<DeviceInfo>(Resources.CouldNotGetDeviceInfo);
        }

        /// <summary>
        /// The Bluetooth probe runs only when the firmware/hardware feature bits include Bluetooth.
        /// Its read uses a fixed 10000 ms timeout rather than the configured ones.
        /// </summary>
        private async Task<Result<DeviceInfo>> ReadExtraFmbDeviceInfoAsync(DeviceInfo deviceInfo, CancellationToken cancellationToken)
        {
            if (deviceInfo.FwHwFeatures.HasFeature(FwHwFeatureBits.Bluetooth))
            {
                _logger.Trace(() => "Getting blue firmware version.");

                // A read timeout becomes NotConnected, and a reply the asset parser cannot use
                // becomes FailedToGetAssetInfo.
                var blueVersionResult = await _link.FmbWriteAsync(AssetInfoCommand.Default, cancellationToken)
                    .OnSuccess(() =>
                    ResultTimeoutExtension.ExecuteWithTimeout<Response>(token => _link.ReadToExpectedEndAsync(null, token), 10000, cancellationToken).ToResult(Resources.NotConnected))
                    .OnSuccess((infoResponse) => GetBlueNrgInfo(infoResponse).ToResult(Resources.FailedToGetAssetInfo));

                deviceInfo.BlueFirmwareVersion = blueVersionResult.Value;
            }

            // Status parameters are read whether or not the Bluetooth probe ran.
            await ReadExtraFmbDeviceInfoFromStatusesAsync(deviceInfo, cancellationToken);

            return Result.Ok(deviceInfo);
        }

        /// <summary>
        /// Reads two status parameters in order, checking for cancellation before each. If the
        /// LVCAN read fails, the method returns early, so TETRA features are not touched.
        /// </summary>
        private async Task ReadExtraFmbDeviceInfoFromStatusesAsync(DeviceInfo deviceInfo, CancellationToken cancellationToken)
        {
            _logger.Trace(() => $"Reading extra info from \"statuses\".");
            cancellationToken.ThrowIfCancellationRequested();

            _logger.Trace(() => $"Checking for LVCAN adapter presence.");

            var canAdapterPresenceResult = await _fmbInternalCommands.GetSingleStatusParameterData(DeviceStatusParameterId.LvcanAdapterPresence, cancellationToken);

            if(canAdapterPresenceResult.IsFailure)
            {
                _logger.Warn("Checking for LVCAN adapter returned error: " + canAdapterPresenceResult.Error);
                return;
            }

            // True only when a value exists and its ConvertedValue is a boxed byte equal to 1. A
            // boxed int 1, for example, fails byte.Equals and gives false.
            deviceInfo.LvcanIsPresent = canAdapterPresenceResult.Value != default && ((byte)1).Equals(canAdapterPresenceResult.Value.Value.ConvertedValue);
            cancellationToken.ThrowIfCancellationRequested();

            _logger.Trace(() => $"Reading TETRA feature bits.");

            var tetraBitsResult = await _fmbInternalCommands.GetSingleStatusParameterData(DeviceStatusParameterId.TetraFeatureBits, cancellationToken);

            if (tetraBitsResult.IsFailure)
            {
                _logger.Warn("TETRA feature bits returned error: " + tetraBitsResult.Error);
                return;
            }

            _logger.Trace(() => $"Got TETRA feature bits value {tetraBitsResult.Value}.");
            // If ConvertedValue is not a boxed ulong, the cast yields null and 0 is passed to Set.
            deviceInfo.TetraFeatures.Set((tetraBitsResult.Value.Value.ConvertedValue as ulong?).GetValueOrDefault());
        }

        /// <summary>
        /// A read that exceeds the timeout becomes a failure carrying GetDeviceInfoCommandTimedOut.
        /// </summary>
        private Task<Result<Response>> ReadResponseFromDeviceAsync(int getInfoTimeout, CancellationToken cancellationToken)
        {
            return ResultTimeoutExtension.ExecuteWithTimeout<Response>(token => _link.ReadToExpectedEndAsync(null, token), getInfoTimeout, cancellationToken)
                .ToResult(Resources.GetDeviceInfoCommandTimedOut);
        }

        /// <summary>
        /// The full reply text is logged at Info level. Only a reply starting with "TMS " followed
        /// by a space goes to the TMS parser; everything else goes to the FMB parser.
        /// </summary>
        private Maybe<DeviceInfo> GetDeviceInfoValuesFromResponse(Response responseBase)
        {
            _logger.Info($"Device on {_link.Address} responded to get info response with:\n{responseBase.Text}");

            if (responseBase.Text.StartsWith("TMS "))
                return TmsInfoResponse.TryGetDeviceInformation(responseBase);

            return FmbInfoResponse.GetResponseValues(responseBase);
        }

        /// <summary>
        /// Converts the reply to a Result first, so the parser runs only when that conversion
        /// succeeds.
        /// </summary>
        private Maybe<DeviceInfo> GetDeviceInfoValues(Response response)
        {
            return response
                .ToResult()
                .OnSuccess(GetDeviceInfoValuesFromResponse);
        }

        /// <summary>
        /// Internal and static, so other types in the assembly can parse a Bluetooth version from
        /// an asset-info reply without an instance.
        /// </summary>
        internal static Maybe<string> GetBlueNrgInfo(Response response)
        {
            return response
                .ToResult()
                .OnSuccess(FmbInfoResponse.GetBlueNrgInfo);
        }
    }
}
