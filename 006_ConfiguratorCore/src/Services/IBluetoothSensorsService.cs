/*
 * Asynchronous, cancellable edits of Bluetooth sensors within a configuration, addressed by
 * configuration id and sensor name; each returns a Result wrapping a DtResponse.
 */
#region Using Directives

using Configurator.ParameterEditor.Models.Response;
using Configurator.Shared.Web;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace Configurator.Core.Services;

public interface IBluetoothSensorsService
{
    Task<Result<DtResponse>> UpdateBluetoothSensorByName(int configurationId,
        string sensorName,
        List<ParameterObject> parametersToUpdate,
        CancellationToken ct);

    /// <summary>
    /// Removal takes the sensor number along with the name.
    /// </summary>
    Task<Result<DtResponse>> RemoveBluetoothSensorByName(int configurationId, string sensorName, int sensorNr,
        CancellationToken ct);
}
