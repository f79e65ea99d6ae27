/*
 * Turns a named Bluetooth sensor into parameter edits. The sensor name is looked up in the shared
 * sensor table, and the sensor's type decides what happens. On add, UpdateParametersBasedOnSensor
 * changes the caller's list in one of three ways: it appends the sensor's enable parameter,
 * rewrites colons in the existing values to dashes, or leaves the list alone. On removal,
 * GetParametersToRemoveSensorAsync builds a new list holding one of three things: the type's
 * disable parameter, an empty value for one slot of a numbered list, or the default values of one
 * custom-table row. The last two cases load the modal layout through the supplied callback, and
 * lookup, callback and range failures come back as failed Results.
 */
using System.Collections.Immutable;
using System.Linq;
using Configurator.LayoutModels.Bluetooth;
using Configurator.LayoutModels.Enums;
using Configurator.ParameterEditor.Parameters.Bluetooth.Sensors;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.ParameterEditor.Parameters.Bluetooth
{
    public static class BluetoothParameterHelper
    {
        /// <summary>
        /// Each access goes through PublicSensorsTable, which builds a new immutable copy of the
        /// whole table, so every lookup here pays for that copy.
        /// </summary>
        private static ImmutableDictionary<string, SensorConfiguration> SensorsTable =>
            BluetoothSensorsTable.PublicSensorsTable;

        /// <summary>
        /// Changes the caller's list in place and reports only success or failure; an unknown
        /// sensor name fails with a message that names it, and the list is not touched.
        /// </summary>
        public static Result UpdateParametersBasedOnSensor(string sensorName,
            List<ParameterObject> parametersToUpdate)
        {
            if (!SensorsTable.TryGetValue(sensorName, out var sensorConfiguration))
            {
                return Result.Fail(string.Format(Resources.ModalWithNameDoesNotExistFmt0, sensorName));
            }

            // A type with no case here falls to the default branch and fails with FailedToModify
            // instead of succeeding silently.
            switch (sensorConfiguration.Type)
            {
                case BluetoothSensorType.EyeSensorByMac:
                case BluetoothSensorType.CustomSensor:
                case BluetoothSensorType.NblSensor:
                case BluetoothSensorType.TZBTSensor:
                    // These types are switched on by writing the enable parameter held in the
                    // sensor's configuration, so the list gains one entry.
                    parametersToUpdate.Add(sensorConfiguration.EnabledConfiguration);
                    break;
                case BluetoothSensorType.Eddystone:
                case BluetoothSensorType.IBeacon:
                    // Beacon types add nothing; instead every value already in the list has ':'
                    // turned into '-', so "AB:CD" becomes "AB-CD", the dash-separated form the
                    // beacon patterns in the sensors table expect.
                    ReplaceColonWithDash(parametersToUpdate);
                    break;
                case BluetoothSensorType.EyeSensorByName:
                case BluetoothSensorType.EyeBeacon:
                case BluetoothSensorType.Universal:
                case BluetoothSensorType.Bluetooth30Link:
                    // These types need no parameter change when added, so they succeed with the
                    // list as given.
                    break;
                default:
                    return Result.Fail(Resources.FailedToModify);
            }

            return Result.Ok();
        }

        /// <summary>
        /// Unlike the update path, this returns a fresh list. sensorNo is 1-based and is used only
        /// by the list and table cases, and only those cases await getBluetoothModalFunc.
        /// </summary>
        public static async Task<Result<List<ParameterObject>>> GetParametersToRemoveSensorAsync(string sensorName,
            int sensorNo, Func<Task<Result<BluetoothModal?>>> getBluetoothModalFunc)
        {
            if (!SensorsTable.TryGetValue(sensorName, out var sensorTypeConfiguration))
                return Result.Fail<List<ParameterObject>>(Resources.ModalNameDoesNotExist);

            List<ParameterObject> parameters;
            switch (sensorTypeConfiguration.Type)
            {
                case BluetoothSensorType.EyeSensorByMac:
                case BluetoothSensorType.CustomSensor:
                case BluetoothSensorType.Bluetooth30Link:
                case BluetoothSensorType.NblSensor:
                case BluetoothSensorType.TZBTSensor:
                    // A new ParameterObject carries the disable id and value, so later edits to
                    // the returned object leave the shared configuration unchanged.
                    parameters =
                    [
                        new ParameterObject
                        {
                            Id = sensorTypeConfiguration.DisabledConfiguration.Id,
                            Value = sensorTypeConfiguration.DisabledConfiguration.Value
                        }
                    ];
                    break;
                case BluetoothSensorType.Eddystone:
                case BluetoothSensorType.IBeacon:
                case BluetoothSensorType.EyeBeacon:
                case BluetoothSensorType.EyeSensorByName:
                {
                    // These sensors occupy slots of a numbered list, so removal writes an empty
                    // value into the slot for sensorNo.
                    var result = await ModifySensorListRowAsync(sensorNo, string.Empty, getBluetoothModalFunc);
                    if (result.IsFailure)
                        return Result.Fail<List<ParameterObject>>(result.Error);

                    parameters = result.Value;
                    break;
                }
                case BluetoothSensorType.Universal:
                {
                    // A universal sensor is a row of a custom table, and removal resets every
                    // component of that row to its default.
                    var result = await RemoveSensorTableRowAsync(sensorNo, getBluetoothModalFunc);
                    if (result.IsFailure)
                        return Result.Fail<List<ParameterObject>>(result.Error);

                    parameters = result.Value;
                    break;
                }
                default:
                    return Result.Fail<List<ParameterObject>>(Resources.UnexpectedError);
            }

            return Result.Ok(parameters);
        }

        /// <summary>
        /// Null values stay null because of the null-conditional call.
        /// </summary>
        private static void ReplaceColonWithDash(List<ParameterObject> parametersToUpdate)
        {
            foreach (var parameter in parametersToUpdate)
            {
                parameter.Value = parameter.Value?.Replace(":", "-");
            }
        }

        /// <summary>
        /// Only the first custom table of the modal is used; a missing modal, table list or table
        /// gives InternalFail.
        /// </summary>
        private static async Task<Result<List<ParameterObject>>> RemoveSensorTableRowAsync(int sensorNo,
            Func<Task<Result<BluetoothModal?>>> getBluetoothModalFunc)
        {
            var result = await getBluetoothModalFunc();
            if (result.IsFailure)
                return Result.Fail<List<ParameterObject>>(result.Error);

            var table = result.Value?.CustomTables?.FirstOrDefault();
            if (table == null)
                return Result.Fail<List<ParameterObject>>(Resources.InternalFail);

            // Rows are counted from 1, so valid values run from 1 to Rows.Count and row sensorNo -
            // 1 is read; with 3 rows, 0 and 4 fail while 3 reads index 2.
            if (sensorNo is < 1 || sensorNo > table.Rows.Count)
            {
                return Result.Fail<List<ParameterObject>>(
                    Resources
                        .SensorNumberMustBeGreaterThan1AndSmallerThenNumberOfRows);
            }

            // Makes one parameter per component, with its parameter id and default value; a row
            // with no components gives an empty list that still counts as success.
            var parameters = table.Rows[sensorNo - 1].Components.Select(x => new ParameterObject
            {
                Id = x.ParameterId,
                Value = x.Default
            }).ToList();
            return Result.Ok(parameters);
        }

        /// <summary>
        /// Only the ListConfig of the first component in the modal's group box is used, and any
        /// missing link in that chain gives InternalFail.
        /// </summary>
        private static async Task<Result<List<ParameterObject>>> ModifySensorListRowAsync(int sensorNo,
            string newValue,
            Func<Task<Result<BluetoothModal?>>> getBluetoothModalFunc)
        {
            var result = await getBluetoothModalFunc();
            if (result.IsFailure)
                return Result.Fail<List<ParameterObject>>(result.Error);

            var list = result.Value?.GroupBox?.Components?.FirstOrDefault()?.ListConfig;
            if (list == null)
                return Result.Fail<List<ParameterObject>>(Resources.InternalFail);

            // Valid slots run from 1 to NumberOfItems, the same 1-based rule as the table rows.
            if (sensorNo is < 1 || sensorNo > list.NumberOfItems)
            {
                return Result.Fail<List<ParameterObject>>(
                    Resources
                        .SensorNumberMustBeGreaterThan1AndSmallerThenNumberOfItemsInList);
            }

            // Ids are computed as consecutive from StartId, so with StartId 500 and sensorNo 3 the
            // cleared parameter is 502.
            var parameterId = list.StartId + sensorNo - 1;
            return Result.Ok(new List<ParameterObject>
            {
                new()
                {
                    Id = parameterId,
                    Value = newValue
                }
            });
        }
    }
}
