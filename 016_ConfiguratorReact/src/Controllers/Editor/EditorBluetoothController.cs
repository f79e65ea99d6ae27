/*
 * Serves the editor's Bluetooth data for one configuration, whose id comes from the route. It
 * reads tables, modals, the overall view, the device list and the preset names, saves presets, and
 * updates or removes sensor entries. Reads and preset saves go through the layout service. Sensor
 * changes go through the separate sensors service, which also receives the request's cancellation
 * token. Every action maps a failed Result to a 400 problem response; otherwise it returns the
 * value, or an empty 200 where there is no value.
 */
using Configurator.Core.Helpers.Bluetooth;
using Configurator.Core.Services;
using Configurator.LayoutModels.Bluetooth;
using ConfiguratorReact.ExtensionMethods;
using ConfiguratorReact.Middleware;
using Configurator.LayoutModels.CustomTable;
using Configurator.ParameterEditor.Models.Response;
using Configurator.Shared.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace ConfiguratorReact.Controllers.Editor;

[Authorize]
[ApiController]
[Route("api/{lang}/editor/{configurationId}/bluetooth")]
[MiddlewareFilter(typeof(RequestLocalizationPipeline))]
public class EditorBluetoothController : ControllerBase
{
    /// <summary>
    /// Handles the table, modal, view, device and preset operations; the constructor parameter that
    /// fills it is named for presets.
    /// </summary>
    private readonly IBluetoothLayout _bluetoothLayout;
    /// <summary>
    /// Used only for the sensor update and sensor removal calls.
    /// </summary>
    private readonly IBluetoothSensorsService _bluetoothTablesService;

    public EditorBluetoothController(IBluetoothLayout bluetoothPresets, IBluetoothSensorsService bluetoothTablesService)
    {
        _bluetoothLayout = bluetoothPresets;
        _bluetoothTablesService = bluetoothTablesService;
    }

    [HttpGet("getbluetoothtable")]
    [ProducesResponseType(200, Type = typeof(CustomTable))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> GetBluetoothTable(int configurationId, string presetName, string tableName)
    {
        // A table is looked up by its preset name and table name within the configuration; both
        // names come from the query string.
        Result<CustomTable> result = await _bluetoothLayout.GetBluetoothTableByPresetNameAsync(configurationId, presetName, tableName);
        return result.IsSuccess
            ? Ok(result.Value)
            : this.ProblemBadRequest(result.Error);
    }

    [HttpGet("getbluetoothmodal")]
    [ProducesResponseType(200, Type = typeof(BluetoothModal))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> GetBluetoothModal(int configurationId, string modalName, bool edit)
    {
        // The edit flag is passed through unchanged, and the layout service decides what it
        // changes in the returned modal.
        Result<BluetoothModal> result = await _bluetoothLayout.GetBluetoothModalByName(configurationId, modalName, edit);
        return result.IsSuccess
            ? Ok(result.Value)
            : this.ProblemBadRequest(result.Error);
    }

    [HttpGet("getbluetoothview")]
    [ProducesResponseType(200, Type = typeof(BluetoothView))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> GetBluetoothView(int configurationId)
    {
        Result<BluetoothView> result = await _bluetoothLayout.GetBluetoothView(configurationId);
        return result.IsSuccess
            ? Ok(result.Value)
            : this.ProblemBadRequest(result.Error);
    }

    [HttpGet("getbluetootdevices")]
    [ProducesResponseType(200, Type = typeof(IList<BluetoothDevice>))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> GetBluetoothDevices(int configurationId)
    {
        Result<List<BluetoothDevice>> result = await _bluetoothLayout.GetBluetoothDevices(configurationId);
        return result.IsSuccess
            ? Ok(result.Value)
            : this.ProblemBadRequest(result.Error);
    }

    [HttpGet("getbluetoothpresetlist")]
    [ProducesResponseType(200, Type = typeof(IList<string>))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> GetBluetoothPresetList()
    {
        // This call ignores the route's configurationId and always asks for the Ecu device family,
        // so every configuration gets the same preset list.
        Result<List<string>> result = await _bluetoothLayout.GetPresetList(Configurator.Base.Device.DeviceFamily.Ecu);
        return result.IsSuccess
            ? Ok(result.Value)
            : this.ProblemBadRequest(result.Error);
    }

    [HttpPost("saveBluetoothPreset")]
    [ProducesResponseType(200)]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> SaveBluetoothPreset([FromBody] List<ParameterObject> parametersWithValues, int configurationId, string presetName, string tableName)
    {
        // The parameter values arrive as the JSON body, while the configuration id, preset name
        // and table name are bound from the route and query. All four go to the layout service in
        // a single call.
        Result result = await _bluetoothLayout.SavePreset(parametersWithValues, configurationId, presetName, tableName);
        return result.IsSuccess
            ? Ok()
            : this.ProblemBadRequest(result.Error);
    }

    [HttpPost("updateSensor")]
    [ProducesResponseType(200, Type = typeof(DtResponse))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> UpdateSensorTable(int configurationId, string modalName, [FromBody] List<ParameterObject> parametersWithValues, CancellationToken ct)
    {
        // The token lets an aborted request cancel the sensor update. On success, the service's
        // DtResponse is returned as the response body.
        Result<DtResponse> result = await _bluetoothTablesService.UpdateBluetoothSensorByName(configurationId, modalName, parametersWithValues, ct);

        return result.IsFailure
            ? this.ProblemBadRequest(result.Error)
            : Ok(result.Value);
    }

    [HttpPost("removeSensor")]
    [ProducesResponseType(200)]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> RemoveSensor(int configurationId, string modalName, int sensorNr, CancellationToken ct)
    {
        // Sensors are addressed by modal name and sensor number. On success the DtResponse value
        // is not sent, so the client receives an empty 200.
        Result<DtResponse> result = await _bluetoothTablesService.RemoveBluetoothSensorByName(configurationId, modalName, sensorNr, ct);

        return result.IsFailure
            ? this.ProblemBadRequest(result.Error)
            : Ok();
    }
}
