using Configurator.Core.Helpers.Bluetooth;
using Configurator.ParameterEditor.Models.Response;
using Configurator.ParameterEditor.Parameters.Bluetooth;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Core.Services;

/// <summary>
/// Turns a sensor edit or removal into the parameter changes it means and applies them to the
/// configuration.
/// </summary>
public class BluetoothSensorsService : IBluetoothSensorsService
{
    private readonly ParametersEditingService _parametersEditingService;
    private readonly IBluetoothLayout _bluetoothLayout;

    public BluetoothSensorsService(ParametersEditingService parametersEditingService, IBluetoothLayout bluetoothLayout)
    {
        _parametersEditingService = parametersEditingService;
        _bluetoothLayout = bluetoothLayout;
    }

    /// <summary>
    /// The helper's check runs first. On failure nothing is written, and its error and title pass
    /// through unchanged. Otherwise the same list is written to the configuration.
    /// </summary>
    public async Task<Result<DtResponse>> UpdateBluetoothSensorByName(int configurationId, string sensorName,
        List<ParameterObject> parametersToUpdate, CancellationToken ct)
    {
        var result = BluetoothParameterHelper.UpdateParametersBasedOnSensor(sensorName, parametersToUpdate);
        return result.IsFailure
            ? Result.Fail<DtResponse>(result.Error, result.ErrorTitle)
            : await _parametersEditingService.UpdateParametersAsync(configurationId, parametersToUpdate, false, false, ct);
    }

    /// <summary>
    /// The modal is loaded only when the helper calls back for it. A failed lookup with no message
    /// gets BluetoothModalNotFound. The parameters the helper returns are then written, and its
    /// error and title pass through on failure.
    /// </summary>
    public async Task<Result<DtResponse>> RemoveBluetoothSensorByName(int configurationId, string sensorName, int sensorNr, CancellationToken ct)
    {
        var result = await BluetoothParameterHelper.GetParametersToRemoveSensorAsync(sensorName, sensorNr, async () =>
        {
            var modal = await _bluetoothLayout.GetBluetoothModalByName(configurationId, sensorName, false);
            return modal.IsSuccess ? Result.Ok(modal.Value) : Result.Fail<LayoutModels.Bluetooth.BluetoothModal?>(modal.Error ?? Resources.BluetoothModalNotFound);
        });
        return result.IsFailure
            ? Result.Fail<DtResponse>(result.Error, result.ErrorTitle)
            : await _parametersEditingService.UpdateParametersAsync(configurationId, result.Value, false, false, ct);
    }
}
