/*
 * Exposes terminal operations for the desktop application: listing terminal devices, starting and
 * stopping the copy of a debug port's output to a log file, and sending a text command to a
 * connected device. Its route has no language segment and no localization filter, and the whole
 * controller is gated on the DesktopApplication feature flag. Port logging goes to IPortManager,
 * device discovery to DeviceScanningService and command sending to DeviceService.
 */
using Configurator.Base.Device;
using Configurator.Core.Services;
using Configurator.Core.Services.BackgroundServices;
using Configurator.Core.Services.PortTracking;
using Configurator.Shared.Models.ApiRequest;
using Configurator.Shared.Models.DeviceDiscovery;
using Configurator.Shared.Web;
using ConfiguratorReact.ExtensionMethods;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.FeatureManagement.Mvc;
using Configurator.StaticResources;
using ConfiguratorReact.ElectronNET;

namespace ConfiguratorReact.Controllers
{
    /// <summary>
    /// FeatureGate checks the flag before any action runs; when the flag is off, none of these
    /// endpoints reach the services.
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/terminal")]
    [FeatureGate(nameof(Configurator.Shared.Constants.FeatureFlags.DesktopApplication))]
    public class TerminalController : ControllerBase
    {
        private readonly DeviceScanningService _deviceScanningService;
        private readonly IPortManager _portManager;
        private readonly DeviceService _deviceService;

        public TerminalController(DeviceScanningService deviceScanningService, IPortManager portManager, DeviceService deviceService)
        {
            _deviceScanningService = deviceScanningService;
            _portManager = portManager;
            _deviceService = deviceService;
        }

        /// <summary>
        /// Gets a list of available devices
        /// </summary>
        /// <returns></returns>
        [HttpGet("devices")]
        [ProducesResponseType(200, Type = typeof(IEnumerable<TerminalDevice>))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public IActionResult ListAvailablePorts()
        {
            return Ok(_deviceScanningService.GetAvailableTerminalDevices());
        }

        /// <summary>
        /// Forwards debug port text to a file. Meaning the log file can
        /// be acquired after the port has been closed
        /// </summary>
        /// <returns>No content on success</returns>
        [HttpPost("keepDebugLog")]
        [ProducesResponseType(200, Type = typeof(Result))]
        [ProducesResponseType(400)]
        public IActionResult KeepDebugLog([FromBody] KeepDebugLogRequest request)
        {
            // Both the port and the target log file path come from the request body, and the port
            // manager's result becomes the response through ToActionResult.
            var result = _portManager.RedirectDebugPortLog(request.Port, request.LogFilePath);

            return this.ToActionResult(result);
        }

        /// <summary>
        /// Stops debug port forwarding
        /// </summary>
        /// <returns>No content on success</returns>
        [HttpPost("stopDebugLog")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public IActionResult StopDebugLog([FromBody] StopDebugLogRequest request)
        {
            var result = _portManager.StopDebugPortLog(request.Port);

            return this.ToActionResult(result);
        }

        /// <summary>
        /// Sends a text command to the connected device
        /// </summary>
        /// <returns>No content on success</returns>
        [HttpPost("deviceCommand")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> SendTextCommandToDevice([FromBody] SendCommandToDeviceRequest request, 
                                                                 CancellationToken ct)
        {
            // The send call below takes no port, so this guard is what ties the request's Port to
            // the device the service is connected to. A request naming a port the service is not
            // connected to gets a bad request with the not-connected message.
            if (!_deviceService.IsConnectedToPort(request.Port))
            {
                return this.ProblemBadRequest(Result.Fail(Resources.NotConnected));
            }

            // The request's cancellation token is passed on so that an aborted request can cancel
            // the send.
            var sendResult = await _deviceService.SendTextCommandToDeviceAsync(request.Command, ct);
            return this.ToActionResult(sendResult);
        }
    }
}
