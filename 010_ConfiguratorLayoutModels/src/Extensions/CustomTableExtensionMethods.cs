/*
 * Turns a custom table's generic rows into typed row objects according to the table type.
 * CustomTable.CustomRows calls this on every read, so each read produces new objects.
 */
using Configurator.LayoutModels.Bluetooth;
using Configurator.LayoutModels.CustomTable;
using Configurator.LayoutModels.Enums;

namespace Configurator.LayoutModels.Extensions;

public static class CustomTableExtensionMethods
{
    /// <summary>
    /// Only CustomSensorTable tables get typed rows; every other type gives an empty list.
    /// </summary>
    public static List<object> GetCustomTableByType(this List<Row> rows, CustomTableType type)
    {
        switch (type)
        {
            case CustomTableType.CustomSensorTable:
                return CreateCustomSensorTable(rows);
            default:
                return new List<object>();
        }
    }

    /// <summary>
    /// Creates one CustomSensorRow per input row, in order; three rows give a list of three.
    /// </summary>
    public static List<object> CreateCustomSensorTable(List<Row> rows)
    {
        var customSensorRows = new List<object>();
        foreach (var tableRow in rows)
        {
            var typedRow = new CustomSensorRow();
            customSensorRows.Add(typedRow);
        }

        return customSensorRows;
    }
}
