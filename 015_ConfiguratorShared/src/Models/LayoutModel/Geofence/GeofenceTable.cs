namespace Configurator.Shared.Models.LayoutModel.Geofence;

public class GeofenceTable
{
    public List<GeofenceRow> Rows { get; set; } = new();

    /// <summary>
    /// The number of zones the device has, active or not.
    /// </summary>
    public int MaxRowsCount { get; set; }
}
