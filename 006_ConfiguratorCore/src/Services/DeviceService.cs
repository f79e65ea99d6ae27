/*
 * Manages one device session on top of a shared CurrentDevice record and an ICommunication
 * channel: connecting, reconnecting, authorizing, unlocking, rebooting, resetting, and file and
 * status operations. Connect and reconnect follow a fixed order: read device info, resolve a
 * layout and initialize CurrentDevice, open the session, supply any stored keyword, then read the
 * configuration. Keyword, recovery-keyword and connection flags live on CurrentDevice and are read
 * and rewritten by several methods, so they carry state between calls. Most operations return a
 * Result on failure, but a rejected password or unlock code raises UnauthorizedAccessException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Base.Asynchronous;
using Configurator.Base.Communication;
using Configurator.Base.Functional;
using Configurator.Base.Utils;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Core.Models;
using Configurator.Core.Services.PortTracking;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Device;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Spec;
using Configurator.Shared.Web;
using MetadataGenerator;
using NLog;
using Configurator.Shared.Configuration;
using Configurator.Shared.Helpers.Enums;

namespace Configurator.Core.Services
{
    public class DeviceService
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Bounds single status-parameter reads. RebootDeviceAsync also uses it as its initial wait
        /// before reconnect attempts, so changing it affects both.
        /// </summary>
        private const int GetSingleStatusParameterTimeoutMs = 2000;
        /// <summary>
        /// Shared session state: connection flag, port, stored keywords and device features.
        /// Methods here both read and overwrite it.
        /// </summary>
        private readonly CurrentDevice _currentDevice;
        private readonly ICommunication _communication;
        private readonly ILayoutProvider _layoutProvider;
        private readonly IStatusUpdateService _statusUpdateService;
        private readonly IPortTracker _portTracker;

        public DeviceService(CurrentDevice currentDevice,
            ICommunication communication,
            ILayoutProvider layoutProvider,
            IStatusUpdateService statusUpdateService,
            IPortTracker portTracker)
        {
            _currentDevice = currentDevice;
            _communication = communication;
            _layoutProvider = layoutProvider;
            _statusUpdateService = statusUpdateService;
            _portTracker = portTracker;
        }

        /// <summary>
        /// Connect to the device located on `portName`
        /// </summary>
        public async Task<Result<List<ResponseValueT<string, string>>>> ConnectAsync(string portName, ConnectionType connectionType, CancellationToken ct)
        {
            // Switching ports disconnects first. Connected is read again afterwards, so a
            // disconnect that leaves the flag set still takes the current-connection path below.
            var isConnected = _currentDevice.Connected;
            if (isConnected && (_currentDevice.Port != portName))
            {
                // disconnect from previously connected device
                await DisconnectAsync(ct);
                isConnected = _currentDevice.Connected;
            }

            // Already connected to the same port: info is read over the open link. Otherwise it is
            // read straight from the given port.
            var deviceInfo = await (isConnected ? GetDeviceInfoAsync(ct) : GetDeviceInfoAsync(portName, connectionType, ct));
            if (deviceInfo.IsFailure)
            {
                return Result.Fail<List<ResponseValueT<string, string>>>(deviceInfo.Error);
            }

            // CurrentDevice is initialized from the layout before the session-open command is
            // sent. A layout lookup failure stops the connect before anything is sent to the
            // device.
            var initResult = InitializeDeviceAsOnline(deviceInfo.Value, portName, connectionType);
            if (initResult.IsFailure)
            {
                return Result.Fail<List<ResponseValueT<string, string>>>(initResult.Error);
            }

            var onConnectSuccess = await _communication.OnConnectAsyncCommand(false, ct);

            // keyword supported but not authorized
            if (deviceInfo.Value.KeywordSupported && !deviceInfo.Value.Authorized)
            {
                _currentDevice.Keyword = null;
                throw new UnauthorizedAccessException();
            }

            if (!onConnectSuccess.IsSuccess)
            {
                return Result.Fail<List<ResponseValueT<string, string>>>(onConnectSuccess.Error);
            }

            // keyword stored earlier
            if (!string.IsNullOrWhiteSpace(_currentDevice.Keyword))
            {
                // supply the stored keyword to the device again
                var enterPasswordResult = await EnterPasswordAsync(_currentDevice.Keyword, ct);
                if (enterPasswordResult.IsFailure)
                {
                    return Result.Fail<List<ResponseValueT<string, string>>>(enterPasswordResult.Error);   
                }
            }
            // recovery keyword stored earlier
            else if (!string.IsNullOrWhiteSpace(_currentDevice.RecoveryKeyword) && _currentDevice.RecoveryKeyword != "*")
            {
                // we have stored it temporarily here when recovery was in progress, supply it to the device again
                var enterPasswordResult = await EnterPasswordAsync(_currentDevice.RecoveryKeyword, ct);
                if (enterPasswordResult.IsFailure)
                {
                    return Result.Fail<List<ResponseValueT<string, string>>>(enterPasswordResult.Error);   
                }
            }

            // Its result, success or failure, is what the caller receives.
            var readConfigResult = await _communication.Configuration.OnReadConfigurationAsyncCommand(ct);

            // stores the port which was connected to in this session for information
            _portTracker.SetConnected(portName);
            return readConfigResult;
        }

        public async Task<Result<List<ResponseValueT<string, string>>>> ReconnectAsync(CancellationToken ct)
        {
            // The session is reopened only when the flag says disconnected. The stored port and
            // connection type are reused below, so this assumes an earlier ConnectAsync has set
            // them.
            if (!_currentDevice.Connected)
            {
                var onConnectSuccess = await _communication.OnConnectAsyncCommand(true, ct);
                if (!onConnectSuccess.IsSuccess)
                {
                    return Result.Fail<List<ResponseValueT<string, string>>>(onConnectSuccess.Error);
                }
            }

            var deviceInfo = await GetDeviceInfoAsync(ct);
            if (deviceInfo.IsFailure)
            {
                return Result.Fail<List<ResponseValueT<string, string>>>(deviceInfo.Error);
            }

            var initResult = InitializeDeviceAsOnline(deviceInfo.Value, _currentDevice.Port, _currentDevice.ConnectionType);
            if (initResult.IsFailure)
            {
                return Result.Fail<List<ResponseValueT<string, string>>>(initResult.Error);
            }

            // An unauthorized keyword device goes straight to keyword entry, which throws when no
            // keyword is stored.
            if (deviceInfo.Value.KeywordSupported && !deviceInfo.Value.Authorized)
            {
                return await TryAuthorizeAndReadConfiguration(ct);
            }

            var result = await _communication.Configuration.OnReadConfigurationAsyncCommand(ct);

            // this is done intentionally, because this method is called whenever the browser window is reloaded or on CDU subcomponent initialization.
            // we need to set the keyword to BX941318 fw3.xx boards
            if (result.IsFailure && deviceInfo.Value.KeywordSupported && !string.IsNullOrEmpty(_currentDevice.Keyword))
            {
                return await TryAuthorizeAndReadConfiguration(ct);
            }

            return result;
        }
        
        public async Task<Result> SendTextCommandToDeviceAsync(string command, CancellationToken ct)
        {
            // A blank command succeeds without any device traffic. The check comes before the
            // connection check, so it succeeds even when disconnected.
            if (string.IsNullOrWhiteSpace(command))
            {
                return Result.Ok();
            }

            if (!_currentDevice.Connected)
            {
                return Result.Fail(StaticResources.Resources.NotConnected);
            }

            return await _communication.Generic.OnSendTextCommandToDeviceAsync(command, ct);
        }
        
        /// <summary>
        /// Turns a device key/value list into a dictionary, rejecting duplicate keys first because
        /// ToDictionary would throw on them. For example, keys [a, b, a] produce one banned group
        /// "a", an error log listing "a", and a failed Result.
        /// </summary>
        public static Result<Dictionary<string, string>> ValidateAndParseDeviceResponses(List<ResponseValueT<string, string>> deviceResponse)
        {
            var groupBans = deviceResponse
                .Select(d => d.Key)
                .GroupBy(k => k)
                .Where(g => g.Count() > 1)
                .Select(y => y.Key);

            if (groupBans.Any())
            {
                Logger.Error($"Device has reported duplicate parameter IDs: [{string.Join(',', groupBans)}]");

                return Result.Fail<Dictionary<string, string>>(StaticResources.Resources.DeviceReturnedDuplicatedParameters);
            }

            return Result.Ok(deviceResponse.ToDictionary(respVal => respVal.Key, respVal => respVal.Value));
        }
        
        /// <summary>
        /// Shared by both ReconnectAsync paths: re-enter the stored keyword, then read the
        /// configuration. With no stored keyword it throws instead of returning a Result.
        /// </summary>
        private async Task<Result<List<ResponseValueT<string, string>>>> TryAuthorizeAndReadConfiguration(CancellationToken ct)
        {
            if (string.IsNullOrWhiteSpace(_currentDevice.Keyword))
            {
                throw new UnauthorizedAccessException();
            }

            var enterPassword = await EnterPasswordAsync(_currentDevice.Keyword, ct);
            if (enterPassword.IsFailure)
            {
                return Result.Fail<List<ResponseValueT<string, string>>>(enterPassword.Error);
            }
            return await _communication.Configuration.OnReadConfigurationAsyncCommand(ct);
        }
        
        /// <summary>
        /// Checks the device's keyword status first. When the device is not both secured and
        /// unauthorized, the password is ignored and the current status is returned as success.
        /// </summary>
        public async Task<Result<SecurityInfo>> EnterPasswordAsync(string password, CancellationToken ct)
        {
            if (!_currentDevice.Connected)
            {
                return Result.Fail<SecurityInfo>(StaticResources.Resources.NotConnected);
            }

            var getKeywordStatus = await _communication.Security.GetKeywordStatus(ct);
            if (!getKeywordStatus.IsSuccess)
            {
                return Result.Fail<SecurityInfo>(getKeywordStatus.Error);
            }
            var value = getKeywordStatus.Value;
            // Records that a recovery password exists without knowing its value. This overwrites
            // any recovery keyword already stored; ProcessKeywordAsync writes the real value back
            // if entry succeeds for a recovery key.
            if (value.HasRecoveryPassword)
            {
                _currentDevice.RecoveryKeywordSupported = true;    
                _currentDevice.HasRecoveryKeyword = true;    
                _currentDevice.RecoveryKeyword = "*";    
            }
            if (!(value.IsSecured && !value.IsAuthorized))
            {
                return Result.Ok(new SecurityInfo(value));
            }

            return await ProcessKeywordAsync(value, password, ct);
        }

        /// <summary>
        /// True only when a session is open and it is on exactly this port name, using ordinal
        /// string comparison.
        /// </summary>
        public bool IsConnectedToPort(string port)
        {
            return _currentDevice.Connected && _currentDevice.Port == port;
        }

        /// <summary>
        /// A blank password fails with the password-protected message before anything is sent. A
        /// transport failure returns a failed Result, while a device rejection throws.
        /// </summary>
        private async Task<Result<SecurityInfo>> ProcessKeywordAsync(KeywordInfo keywordStatus, string password, CancellationToken ct)
        {
            if (string.IsNullOrWhiteSpace(password))
            {
                return Result.Fail<SecurityInfo>(StaticResources.Resources.DeviceIsPasswordProtected);
            }

            var enterKeyword = await _communication.Security.EnterKeyword(password, ct);
            if (!enterKeyword.IsSuccess)
            {
                return Result.Fail<SecurityInfo>(enterKeyword.Error);
            }
            if (!enterKeyword.Value.ResultSuccess || !enterKeyword.Value.IsAuthorized)
            {
                throw new UnauthorizedAccessException("Invalid password");
            }

            // The password is logged only as asterisks of the same length, e.g. "abc" appears as
            // "***".
            Logger.Trace($"{nameof(ProcessKeywordAsync)}(type:{keywordStatus.KeyType}, pwd:{new string('*', password.Length)}) -> " +
                         $"Pasword set successfully, result:{enterKeyword.Value}");
            // The key type comes from the status read before entry. It decides whether the
            // password is kept as the recovery keyword or the main keyword.
            if (keywordStatus.KeyType == ConfigurationKeyType.Recovery)
            {
                _currentDevice.RecoveryKeyword = password;
                _currentDevice.HasRecoveryKeyword = true;
            }
            else
            {
                _currentDevice.Keyword = password;
            }

            // The returned info reflects the status reported after entry, not the earlier one.
            keywordStatus = enterKeyword.Value;
            return Result.Ok(new SecurityInfo(keywordStatus));
        }

        public async Task<Result<SecurityInfo>> EnterUnlockCodeAsync(string port, string unlockCode, CancellationToken ct)
        {
            // The port must match the open session, so an unlock aimed at another port fails as
            // not connected.
            if (!_currentDevice.Connected || _currentDevice.Port != port)
            {
                return Result.Fail<SecurityInfo>(StaticResources.Resources.NotConnected);
            }

            var getKeywordStatus = await _communication.Security.GetKeywordStatus(port, false, ct);
            if (!getKeywordStatus.IsSuccess)
            {
                return Result.Fail<SecurityInfo>(getKeywordStatus.Error);
            }

            var keywordStatus = getKeywordStatus.Value;
            // When the device is not locked, the unlock code is ignored and the current status is
            // returned.
            if (keywordStatus.IsLocked)
            {
                if (string.IsNullOrWhiteSpace(unlockCode))
                {
                    return Result.Fail<SecurityInfo>(StaticResources.Resources.DeviceIsLocked);
                }

                var unlockResult = await _communication.Security.UnlockDevice(unlockCode, ct);
                if (!unlockResult.IsSuccess)
                {
                    return Result.Fail<SecurityInfo>(unlockResult.Error);
                }
            
                // A transport failure returns a failed Result, while a device that rejects the
                // code throws.
                if (!unlockResult.Value.ResultSuccess)
                {
                    throw new UnauthorizedAccessException("Invalid unlock code");
                }
                
                // reset state
                switch (keywordStatus.KeyType)
                {
                    case ConfigurationKeyType.Recovery:
                        _currentDevice.RecoveryKeyword = null;
                        _currentDevice.HasRecoveryKeyword = false;
                        break;
                    case ConfigurationKeyType.Reset:
                        _currentDevice.RecoveryKeyword = null;
                        _currentDevice.Keyword = null;
                        _currentDevice.HasRecoveryKeyword = false;
                        break;
                    default:
                        _currentDevice.Keyword = null;
                        break;
                }

                keywordStatus = unlockResult.Value;
            }

            return Result.Ok(new SecurityInfo(keywordStatus));
        }

        /// <summary>
        /// Port tracking and status polling are stopped whatever the disconnect command returned,
        /// and that command's result is passed back. When not connected it fails, which
        /// RebootDeviceAsync treats as an error; ConnectAsync ignores the result.
        /// </summary>
        public async Task<Result> DisconnectAsync(CancellationToken ct)
        {
            if (_currentDevice.Connected)
            {
                var result = await _communication.OnDisconnectAsyncCommand(ct);
                // cleanup
                _portTracker.SetDisconnected(_currentDevice.Port);
                _statusUpdateService.StopUpdating();
                return result;
            }
            
            return Result.Fail(StaticResources.Resources.AlreadyDisconnected);
        }

        /// <summary>
        /// Reboots, disconnects, waits, then polls for the device to come back. Cancellation during
        /// any delay throws OperationCanceledException rather than returning a Result.
        /// </summary>
        public async Task<Result> RebootDeviceAsync(CancellationToken ct)
        {
            if (!_currentDevice.Connected)
            {
                return Result.Fail(StaticResources.Resources.NotConnected);
            }

            var rebootResult = await _communication.Generic.OnRebootAsyncCommand(ct);
            if (rebootResult.IsFailure)
            {
                return Result.Fail(StaticResources.Resources.RebootFail);
            }

            var disconnectResult = await DisconnectAsync(ct);
            if (disconnectResult.IsFailure)
            {
                return Result.Fail(StaticResources.Resources.DisconnectFailRetry);
            }

            // give some time for device to search for serial 
            await Task.Delay(GetSingleStatusParameterTimeoutMs, ct);

            // allow 15 seconds to connect to device
            var waitingCount = 0;
            Result connetionResult;
            // Each attempt waits one second first, with at most 15 attempts. For example, success
            // on the third try leaves waitingCount at 3 after about 2 s + 3 s of delays plus the
            // attempt times.
            do
            {
                await Task.Delay(1000, ct);
                connetionResult = await _communication.OnConnectAsyncCommand(true, ct);
                waitingCount++;
            } while (waitingCount < 15 && connetionResult.IsFailure);

            if (connetionResult.IsFailure)
            {
                return Result.Fail(StaticResources.Resources.ConnectFailRetry);
            }

            // Polling is restarted only after a successful reconnect. On failure it stays stopped,
            // as DisconnectAsync left it.
            _statusUpdateService.StartUpdating();
            return Result.Ok(StaticResources.Resources.RebootComplete);
        }

        /// <summary>
        /// No connection check is made here. After a successful reset the flag is set and the
        /// session is closed; a failed disconnect is only logged and the reset's success is still
        /// returned.
        /// </summary>
        public async Task<Result> ResetConfigurationAsync(CancellationToken ct)
        {
            var resetResult = await _communication.Configuration.OnResetToDefaultAsyncCommand(ct);
            if (resetResult.IsSuccess)
            {
                _currentDevice.ConfigurationWasReset = true;

                Logger.Info(
                    "Device's configuration reset was successful. Disconnecting from the device");

                var disconnectResult = await DisconnectAsync(ct);
                if (disconnectResult.IsFailure)
                {
                    Logger.Error("Failed to disconnect: {0}", disconnectResult.Error);
                }

                return resetResult;
            }


            Logger.Error("Failed to reset the device's configuration because " + resetResult.Error);
            return resetResult;
        }

        /// <summary>
        /// Ensure turns a successful read whose InfoAvailable is false into a failure, so callers
        /// treat "no info" like a communication error.
        /// </summary>
        private async Task<Result<DeviceInfo>> GetDeviceInfoAsync(CancellationToken ct)
        {
            return await _communication.Generic.OnGetDeviceInfo(ct, true)
                .Ensure(info => info.InfoAvailable,
                    StaticResources.Resources.NoInfoWasReceivedFromDevice);
        }

        /// <summary>
        /// Same rule as the overload above, but the info is read from the named port with the given
        /// connection type, not over the current session.
        /// </summary>
        private async Task<Result<DeviceInfo>> GetDeviceInfoAsync(string portName, ConnectionType connectionType, CancellationToken ct)
        {
            return await _communication.Generic.OnGetDeviceInfoFromPort(portName, connectionType, ct)
                .Ensure(info => info.InfoAvailable,
                    StaticResources.Resources.NoInfoWasReceivedFromDevice);
        }

        /// <summary>
        /// Looks up a layout by hardware version, firmware version and spec id. The context is
        /// built from the layout metadata, not from the raw device info. On lookup failure
        /// CurrentDevice is left untouched and the failure is returned.
        /// </summary>
        private Result InitializeDeviceAsOnline(DeviceInfo deviceInfo, string portName, ConnectionType connectionType)
        {
            return _layoutProvider.Provide(deviceInfo.HwVersion, deviceInfo.FirmwareVersion, specId: deviceInfo.SpecId)
                .OnSuccess(layoutMetadata =>
                {
                    var configCtx = new CurrentConfigurationContext
                    {
                        SoftwareVersion = layoutMetadata.Version,
                        DeviceFamily = layoutMetadata.DeviceFamily,
                        FmType = layoutMetadata.FmType,
                        HardwareVersion = layoutMetadata.HwVersion,
                        Title = layoutMetadata.Title,
                        Key = new SimpleOldKey(layoutMetadata.SpecId)
                    };
                    _currentDevice.Initialize(portName, connectionType, deviceInfo, configCtx);
                });
        }

        #region Firmware Update

        /// <summary>
        /// Needs no open session because it queries by port. When the status requires unlocking, it
        /// also fetches an unlock code; failing to fetch it fails the whole call.
        /// </summary>
        public async Task<Result<SecurityInfo>> GetSecurityInfoAsync(string port, CancellationToken ct)
        {
            var getKeywordStatus = await _communication.Security.GetKeywordStatus(port, false, ct);
            if (getKeywordStatus.IsFailure)
            {
                return Result.Fail<SecurityInfo>(getKeywordStatus.Error);
            }

            var securityInfo = new SecurityInfo(getKeywordStatus.Value);
            if (securityInfo.RequiresUnlock)
            {
                var unlockCode = await GetUnlockCodeAsync(port, ct);
                if (unlockCode.IsFailure)
                {
                    return Result.Fail<SecurityInfo>(unlockCode.Error);
                }

                securityInfo.UnlockCode = unlockCode.Value;
            }

            return Result.Ok(securityInfo);
        }

        private async Task<Result<string>> GetUnlockCodeAsync(string port, CancellationToken ct)
        {
            return await _communication.Security.OnGetUnlockCode(port, false, ct);
        }

        #endregion

        #region Sd Card Commands
        
        /// <summary>
        /// The detailed error is only logged; the caller gets a generic format-failure message.
        /// </summary>
        public async Task<Result<string>> FormatSdAsync(CancellationToken ct)
        {
            if (!_currentDevice.Connected)
            {
                return Result.Fail<string>(StaticResources.Resources.NotConnected);
            }

            var formatResult = await _communication.Generic.OnFormatMicroSd(ct);
            if (formatResult.IsFailure)
            {
                Logger.Error($"Format sd command failed due to `{formatResult.Error}`");
                return Result.Fail<string>(StaticResources.Resources.FormatSdFail);
            }

            return Result.Ok<string>(StaticResources.Resources.FormatSdComplete);
        }

        #endregion
        
        #region File Command Batches

        /// <summary>
        /// Any existing file at the path is deleted first, and that step also performs the
        /// connection check. The display name appears only in error messages.
        /// </summary>
        public async Task<Result> UploadFileAsync(string fileDisplayName, string filePathOnDevice, byte[] fileContents, CancellationToken ct)
        {
            var deleteResult = await DeleteFileAsync(fileDisplayName, filePathOnDevice, ct);

            if (deleteResult.IsFailure)
            {
                return Result.Fail(deleteResult.Error);
            }

            Logger.Debug("Uploading file to the device: `" + filePathOnDevice + "`");
            // The stream wraps the given bytes and is disposed when the method returns, after the
            // upload finished.
            using var stream = new MemoryStream(fileContents);
            var uploadResult = await _communication.Files.UploadFileToDevice(stream, filePathOnDevice, false, ct);

            if (uploadResult.IsFailure)
            {
                var errorMessage = string.Format(StaticResources.Resources.FailedToTransferFileToDeviceFmt1, fileDisplayName, uploadResult.Error);
                return Result.Fail(errorMessage);
            }

            return uploadResult;
        }

        /// <summary>
        /// Succeeds when the file is absent, so repeated deletes of the same path are harmless.
        /// </summary>
        public async Task<Result> DeleteFileAsync(string fileDisplayName, string filePathOnDevice, CancellationToken ct)
        {
            if (!_currentDevice.Connected)
            {
                return Result.Fail(StaticResources.Resources.NotConnected);
            }

            Logger.Debug("Getting file info on the device: `" + filePathOnDevice + "`");
            var infoResult = await _communication.Files.RequestFileInfo(filePathOnDevice, ct);

            if (infoResult.IsFailure)
            {
                var errorMessage = string.Format(StaticResources.Resources.FailedToGetFileInfoFromDeviceFmt1,
                    fileDisplayName, infoResult.Error);
                return Result.Fail(errorMessage);
            }


            // File is already deleted
            if (!infoResult.Value.IsEmpty)
            {
                Logger.Debug("File was found on the device, will detete: `" + filePathOnDevice + "`");
                var deleteResult = await _communication.Files.DeleteFilesFromDevice(new[] { filePathOnDevice }, ct);

                if (deleteResult.IsFailure)
                {
                    var errorMessage = string.Format(StaticResources.Resources.FailedToDeleteFileFromDeviceFmt1,
                        fileDisplayName, deleteResult.Error);
                    return Result.Fail(errorMessage);
                }
            }
            else
            {
                Logger.Debug("File was not found on the device: `" + filePathOnDevice + "`");
            }

            return Result.Ok();
        }
        #endregion

        #region Status Parameter Reads

        public async Task<Result<string>> ReadMainChipId(CancellationToken ct)
        {
            // A token already cancelled throws at once, before any status request is made.
            ct.ThrowIfCancellationRequested();

            // The timeout source combines the caller's token with the 2000 ms constant and is
            // disposed at method end.
            using var delayCTSource = AsyncUtils.LimitByTimeout(ct, GetSingleStatusParameterTimeoutMs);

            var mainChipIdRes = await _communication.Status.GetSingleStatusParameter((ushort)DeviceStatusParameterId.MainChipId, delayCTSource.Token);

            if (!mainChipIdRes.IsSuccess)
            {
                return Result.Fail<string>(mainChipIdRes.Error);
            }

            var val = mainChipIdRes.Value;

            var hexValue = val.Value.ByteValue.ToBareHexString();

            // Only a 32-character hex string is accepted; any other length is logged and returned
            // as a failure with the hex text in the message.
            if (hexValue.Length == 32)
            {
                return Result.Ok(hexValue);
            }

            var err = $"Unknown format for status parameter {(ushort)DeviceStatusParameterId.MainChipId}: `{hexValue}`";
            Logger.Error(err);
            return Result.Fail<string>(err);
        }

        public async Task<Result<CanConfigStatus>> ReadCanConfigStatusAsync(CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            const DeviceFileType fileType = DeviceFileType.CanFileType1;
            // DeviceFeatures may be null, which yields a null path. The method then fails because
            // this file type is unsupported.
            var filePathOnDevice = _currentDevice.DeviceFeatures?.GetFilePath(fileType);

            if (string.IsNullOrEmpty(filePathOnDevice))
            {
                return Result.Fail<CanConfigStatus>(
                        $"Device {_currentDevice.FmType} doesn't support special file type {fileType}");
            }

            using var delayCTSource = AsyncUtils.LimitByTimeout(ct, GetSingleStatusParameterTimeoutMs);

            var deviceDescNameRes = await _communication.Status.GetSingleStatusParameter((ushort)DeviceStatusParameterId.DeviceDescriptionName, delayCTSource.Token);

            if (!deviceDescNameRes.IsSuccess)
            {
                return Result.Fail<CanConfigStatus>(deviceDescNameRes.Error);
            }

            var val = deviceDescNameRes.Value;
            var byteValue = val.Value.ByteValue;
            // The description name is read as ASCII; any non-empty text is taken to mean a CAN
            // file is present, and no bytes means HasCanFile is false.
            var makeModelYear = Encoding.ASCII.GetString(byteValue);
            var hasCanIniFile = !string.IsNullOrEmpty(makeModelYear);

            var result = new CanConfigStatus
            {
                HasCanFile = hasCanIniFile,
                MakeModelYear = makeModelYear,
                IsAutoscanned = false
            };

            if (hasCanIniFile)
            {
                // This request uses the caller's token, not the 2000 ms limit. A failure is only
                // logged and leaves CanFileTime unset while the method still succeeds.
                var fileInfoRes = await _communication.Files.RequestFileInfo(filePathOnDevice, ct);

                if (fileInfoRes.IsFailure)
                {
                    Logger.Error($"Error getting file info for file {filePathOnDevice}: {fileInfoRes.Error}");
                }
                else
                {
                    result.CanFileTime = fileInfoRes.Value.LocalTimeStamp;
                }
            }

            return Result.Ok(result);
        }

        #endregion
    }
}
