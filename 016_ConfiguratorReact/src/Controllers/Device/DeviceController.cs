/*
 * HTTP API for connecting to a device and running operations on it, reachable only while the
 * "DesktopApplication" feature is enabled. Connect and Reconnect share one path: the device
 * service connects, its responses are validated and parsed into the injected CurrentDevice, a
 * layout is generated from them, and status updates begin. An UnauthorizedAccessException from the
 * device becomes a 401 that carries SecurityInfo, so the client can then call enterpassword or
 * enterunlockcode. The remaining endpoints forward a single service call and turn a failed Result
 * into a 400 ProblemDetails.
 */
using ConfiguratorReact.ExtensionMethods;
using Configurator.Core.Models;
using Configurator.Core.ServiceClients;
using Configurator.Core.Services;
using Configurator.ParameterEditor.Models;
using Configurator.Shared.Device;
using Configurator.Shared.Models.ApiRequest;
using Configurator.Shared.Models;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.FeatureManagement.Mvc;
using NLog;
using Configurator.Shared.Communication;
using ConfiguratorReact.Middleware;

namespace ConfiguratorReact.Controllers.Device
{
    [Authorize]
    [ApiController]
    [Route("api/{lang}/device")]
    [MiddlewareFilter(typeof(RequestLocalizationPipeline))]
    [FeatureGate("DesktopApplication")]
    public class DeviceController : ControllerBase
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Ten seconds, awaited after the CAN config file is uploaded or deleted and before the
        /// response is sent; the wait is cancellable through the request token.
        /// </summary>
        private const int DelayAfterCanConfigFileChangeMs = 10000;

        private readonly DeviceService _deviceService;
        private readonly FotaClient _fotaClient;
        private readonly ConfigurationService _configurationService;
        private readonly IStatusUpdateService _statusUpdateService;
        private readonly LayoutGenerationService _layoutGeneration;
        /// <summary>
        /// Connect fills this with the port, parsed responses and layout; GetSecurityInfo and the
        /// CAN config handlers read from it.
        /// </summary>
        private readonly CurrentDevice _currentDevice;

        public DeviceController(DeviceService deviceService, ConfigurationService configurationService, LayoutGenerationService layoutGeneration,
            CurrentDevice currentDevice, IStatusUpdateService statusUpdateService, FotaClient fotaClient)
        {
            _deviceService = deviceService;
            _configurationService = configurationService;
            _layoutGeneration = layoutGeneration;
            _statusUpdateService = statusUpdateService;
            _currentDevice = currentDevice;
            _fotaClient = fotaClient;
        }

        [HttpPost("connect")]
        [ProducesResponseType(200, Type = typeof(GeneratedLayout))]
        [ProducesResponseType(401, Type = typeof(SecurityInfo))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> Connect([FromBody] ConnectRequest request, CancellationToken ct)
        {
            return await ConnectOrReconnectAsync(request, request.ReturnWithParameters, ct);
        }

        [HttpGet("reconnect")]
        [ProducesResponseType(200, Type = typeof(GeneratedLayout))]
        [ProducesResponseType(401, Type = typeof(SecurityInfo))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> Reconnect(bool returnWithParameters, CancellationToken ct)
        {
            // A null request selects the reconnect branch, which passes no port or connection
            // type.
            return await ConnectOrReconnectAsync(null, returnWithParameters, ct);
        }

        /// <summary>
        /// Returns 200 with the layout, 401 with SecurityInfo when the device requires unlocking,
        /// or 400 otherwise.
        /// </summary>
        private async Task<IActionResult> ConnectOrReconnectAsync(ConnectRequest? request, bool returnWithParameters, CancellationToken ct)
        {
            Result<List<ResponseValueT<string, string>>> deviceResponses;
            try
            {
                if (request == null)
                {
                    deviceResponses = await _deviceService.ReconnectAsync(ct);
                }
                else
                {
                    deviceResponses = await _deviceService.ConnectAsync(request.Port, request.ConnectionType, ct);
                }

                // Disconnects before returning 400, so a failed connect does not leave the
                // connection open.
                if (deviceResponses.IsFailure)
                {
                    await _deviceService.DisconnectAsync(ct);
                    return this.ProblemBadRequest(deviceResponses.Error);
                }
            }
            catch (UnauthorizedAccessException)
            {
                // On reconnect there is no request, so the port of the current device is used
                // instead.
                var port = request?.Port ?? _currentDevice.Port;
                var securityInfo = await _deviceService.GetSecurityInfoAsync(port, ct);
                if (securityInfo.IsFailure)
                {
                    await _deviceService.DisconnectAsync(ct);
                    return this.ProblemBadRequest(securityInfo.Error);
                }

                // The connection is kept open here, so EnterPassword's IsConnectedToPort check can
                // pass for this port.
                return this.ProblemUnauthorized(securityInfo.Value);
            }

            var parseResult = DeviceService.ValidateAndParseDeviceResponses(deviceResponses.Value);
            if (parseResult.IsFailure)
            {
                // Unlike the other failure branches, a parse failure returns 400 without
                // disconnecting.
                return this.ProblemBadRequest(parseResult.Error);
            }

            // Must be stored before layout generation, because the generator receives
            // _currentDevice.
            _currentDevice.ParameterResponses = parseResult.Value;

            var layoutGenerationResult = await _layoutGeneration.CreateLayoutByParameterResponsesFromDevice(_currentDevice, returnWithParameters);
            if (layoutGenerationResult.IsFailure)
            {
                await _deviceService.DisconnectAsync(ct);
                return this.ProblemBadRequest(layoutGenerationResult.Error);
            }

            var generatedLayoutResult = layoutGenerationResult.Value;
            // The layout title shown to the client is the device's firmware version string.
            generatedLayoutResult.Title = _currentDevice.FirmwareVersionString;
            generatedLayoutResult.ReadRecordsEnabled = _currentDevice.ReadRecordsEnabled;
            _currentDevice.Layout = generatedLayoutResult.Layout;
            _currentDevice.Layout.DeviceHardwareVersion = _currentDevice.HardwareVersion;
            // Status updating starts only after every step has succeeded.
            _statusUpdateService.StartUpdating();

            return Ok(generatedLayoutResult);
        }

        [HttpPost("enterpassword")]
        [ProducesResponseType(200, Type = typeof(SecurityInfo))]
        [ProducesResponseType(401, Type = typeof(SecurityInfo))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> EnterPassword(EnterPasswordRequest request, CancellationToken ct)
        {
            try
            {
                // The password is accepted only if the device is connected on the requested port.
                if (!_deviceService.IsConnectedToPort(request.Port))
                {
                    return this.ProblemBadRequest(Result.Fail(Resources.NotConnected));
                }

                var res = await _deviceService.EnterPasswordAsync(request.Password, ct);

                if (res.IsFailure)
                {
                    return this.ProblemBadRequest(res.Error);
                }

                return Ok(res.Value);
            }
            catch (UnauthorizedAccessException e)
            {
                var id = await _deviceService.GetSecurityInfoAsync(request.Port, ct);
                return this.ProblemUnauthorizedOriginal(id.Value, e.Message);
            }
        }

        [HttpPost("enterunlockcode")]
        [ProducesResponseType(200, Type = typeof(SecurityInfo))]
        [ProducesResponseType(401, Type = typeof(SecurityInfo))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> EnterUnlockCode(EnterUnlockCodeRequest request, CancellationToken ct)
        {
            try
            {
                // Unlike EnterPassword, this path does not check that the port is connected; the
                // port is passed to the service.
                var res = await _deviceService.EnterUnlockCodeAsync(request.Port, request.UnlockCode, ct);
                if (res.IsFailure)
                {
                    return this.ProblemBadRequest(res.Error);
                }

                return Ok(res.Value);
            }
            catch (UnauthorizedAccessException e)
            {
                var id = await _deviceService.GetSecurityInfoAsync(request.Port, ct);
                return this.ProblemUnauthorizedOriginal(id.Value, e.Message);
            }
        }

        [HttpPost("disconnect")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> Disconnect(CancellationToken ct)
        {
            var res = await _deviceService.DisconnectAsync(ct);
            if (res.IsSuccess)
            {
                return Ok();
            }

            return this.ProblemBadRequest(res.Error);
        }

        [HttpGet("reset")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> Reset(CancellationToken ct)
        {
            var res = await _deviceService.ResetConfigurationAsync(ct);
            if (res.IsSuccess)
            {
                return Ok();
            }

            return this.ProblemBadRequest(res.Error);
        }

        [HttpPost("save")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> Save([FromQuery] int configurationId, [FromQuery] bool savePassword, CancellationToken ct, [FromBody] IEnumerable<ParameterToSave>? parameters = null)
        {
            // The parameter body is optional and may be null; configurationId and savePassword
            // come from the query string.
            var res = await _configurationService.SaveToDevice(configurationId, parameters, savePassword);
            if (res.IsSuccess)
            {
                return Ok();
            }

            return this.ProblemBadRequest(res.Error);
        }

        [HttpGet("reboot")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> RebootDevice(CancellationToken ct)
        {
            var res = await _deviceService.RebootDeviceAsync(ct);
            if (res.IsSuccess)
            {
                return Ok();
            }

            return this.ProblemBadRequest(res.Error);
        }

        [HttpGet("format")]
        [ProducesResponseType(200, Type = typeof(string))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> FormatSd(CancellationToken ct)
        {
            var res = await _deviceService.FormatSdAsync(ct);
            if (res.IsSuccess)
            {
                return Ok(res.Value);
            }

            return this.ProblemBadRequest(res.Error);
        }

        [HttpPost("canConfig/file")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> UploadCanConfigFile([FromBody] int vehicleId, CancellationToken ct)
        {
            // The flow runs a capability check, resolves the device file path, reads the chip id,
            // fetches the file from FOTA using the vehicle id, IMEI and chip id, decodes it,
            // uploads it, then waits. Each failed step returns 400 with no later step run.
            if (!_currentDevice.SupportsLvcanFileUpload)
            {
                return this.ProblemBadRequest(Resources.DeviceDoesntSupportCanConfigUpload);
            }
            var filePathOnDevice = _currentDevice.DeviceFeatures.GetFilePath(DeviceFileType.Lvcan);
            // A device can report support yet map no path; an empty path gives a formatted error
            // naming the FM type and the file type.
            if (string.IsNullOrEmpty(filePathOnDevice))
            {
                return this.ProblemBadRequest(string.Format(Resources.DeviceDoesnTSupportSpecialFileTypeFmt1, _currentDevice.FmType, DeviceFileType.Lvcan));
            }

            var chipIdResult = await _deviceService.ReadMainChipId(ct);
            if (chipIdResult.IsFailure)
            {
                return this.ProblemBadRequest(chipIdResult.Error);
            }

            var response = await _fotaClient.GetCanConfigurationAsync(vehicleId, _currentDevice.Imei, chipIdResult.Value, ct);
            if (response.IsFailure)
            {
                return this.ProblemBadRequest(response.Error, Resources.FailedToGetCanConfigFileFromFota);
            }

            // The FOTA payload is Base64 text; Convert.FromBase64String throws FormatException on
            // invalid input, and it is not caught here.
            var fileBytes = Convert.FromBase64String(response.Value);
            Logger.Debug($"Got CAN config file of {fileBytes.Length} bytes size from FOTA.");

            var uploadFileResult = await _deviceService.UploadFileAsync(Resources.DeviceFileTypeCanConfig, filePathOnDevice, fileBytes, ct);
            if (uploadFileResult.IsFailure)
            {
                return this.ProblemBadRequest(uploadFileResult.Error);
            }

            // The file is already on the device when this wait starts, so a cancellation here does
            // not undo the upload.
            await Task.Delay(DelayAfterCanConfigFileChangeMs, ct);

            return Ok();
        }

        [HttpDelete("canConfig/file")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> DeleteCanConfigFile(CancellationToken ct)
        {
            if (!_currentDevice.SupportsLvcanFileUpload)
            {
                return this.ProblemBadRequest(Resources.DeviceDoesntSupportCanConfigUpload);
            }
            var filePathOnDevice = _currentDevice.DeviceFeatures.GetFilePath(DeviceFileType.Lvcan);
            if (string.IsNullOrEmpty(filePathOnDevice))
            {
                return this.ProblemBadRequest(string.Format(Resources.DeviceDoesnTSupportSpecialFileTypeFmt1, _currentDevice.FmType, DeviceFileType.Lvcan));
            }

            // Uses the same capability and path checks as the upload, then deletes the file
            // instead of fetching one.
            var result = await _deviceService.DeleteFileAsync(Resources.DeviceFileTypeCanConfig, filePathOnDevice, ct);
            if (result.IsFailure)
            {
                return this.ProblemBadRequest(result.Error);
            }

            await Task.Delay(DelayAfterCanConfigFileChangeMs, ct);

            return Ok();
        }

        [HttpGet("getsecurityinfo")]
        [ProducesResponseType(200, Type = typeof(SecurityInfo))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> GetSecurityInfo([FromQuery] string port = "")
        {
            // An empty or missing port falls back to the currently connected device's port.
            if (string.IsNullOrEmpty(port))
            {
                port = _currentDevice.Port;
            }

            // Uses HttpContext.RequestAborted, which is the same token that an injected
            // CancellationToken parameter would carry.
            var result = await _deviceService.GetSecurityInfoAsync(port, HttpContext.RequestAborted);
            return result.IsSuccess ? Ok(result.Value) : this.ProblemBadRequest(result.Error, result.ErrorTitle);
        }
    }
}
