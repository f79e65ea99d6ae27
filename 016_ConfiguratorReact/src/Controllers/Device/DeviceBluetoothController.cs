/*
 * Exposes the desktop Bluetooth operations as HTTP POST endpoints: start a scan, stop it, pair,
 * clear the paired list and remove a device. Each action makes one call on the injected Bluetooth
 * service. It turns that call's Result into an empty 200 on success, or a 400 problem response
 * carrying the service's error. Apart from the service reference, nothing is kept between
 * requests.
 */
using Configurator.Core.Helpers;
using Configurator.Core.Services;
using ConfiguratorReact.ExtensionMethods;
using ConfiguratorReact.Middleware;
using Configurator.Shared.Device;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.FeatureManagement.Mvc;

namespace ConfiguratorReact.Controllers.Device;

/// <summary>
/// Callers must be authenticated, and the localization pipeline runs as a middleware filter before
/// each action. The FeatureGate filter blocks every action unless the DesktopApplication feature
/// flag is enabled.
/// </summary>
[Authorize]
[ApiController]
[Route("api/{lang}/device/bluetooth")]
[MiddlewareFilter(typeof(RequestLocalizationPipeline))]
[FeatureGate("DesktopApplication")]
public class DeviceBluetoothController : ControllerBase
{
    private readonly IBluetooth30Service _bluetoothUpdate;

    public DeviceBluetoothController(
        IBluetooth30Service bluetoothUpdate)
    {
        _bluetoothUpdate = bluetoothUpdate;
    }

    [HttpPost("scanfordevices")]
    [ProducesResponseType(200)]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public IActionResult ScanForDevices()
    {
        // Starting a scan is a synchronous call, while stopping one is awaited. The controller
        // itself does not check whether a scan is running, so the order of calls is left to the
        // service.
        Result scanResult = _bluetoothUpdate.ScanForDevices();
        return scanResult.IsSuccess
            ? Ok()
            : this.ProblemBadRequest(scanResult.Error);
    }

    [HttpPost("stopscan")]
    [ProducesResponseType(200)]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> StopScanningForDevices()
    {
        Result stopResult = await _bluetoothUpdate.StopScanForDevices();
        return stopResult.IsSuccess
            ? Ok()
            : this.ProblemBadRequest(stopResult.Error);
    }

    [HttpPost("pair")]
    [ProducesResponseType(200)]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> PairWithDevice(string address, string pin)
    {
        Result pairresult = await _bluetoothUpdate.PairDevice(address, pin);

        return pairresult.IsSuccess
            ? Ok()
            : this.ProblemBadRequest(pairresult.Error);
    }

    [HttpPost("clearpaired")]
    [ProducesResponseType(200)]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> ClearPairedDevices(string address, string pin)
    {
        Result clearresult = await _bluetoothUpdate.ClearAllPairedList();

        return clearresult.IsSuccess
            ? Ok()
            : this.ProblemBadRequest(clearresult.Error);
    }

    [HttpPost("removeDevice")]
    [ProducesResponseType(200)]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public IActionResult RemoveDevice(string mac, string modalName)
    {
        // This action tests IsFailure instead of IsSuccess, which gives the same 200/400 split as
        // the other actions.
        Result result = _bluetoothUpdate.RemoveBluetoothDeviceByMac(mac, modalName);

        return result.IsFailure
            ? this.ProblemBadRequest(result.Error)
            : Ok();
    }
}
