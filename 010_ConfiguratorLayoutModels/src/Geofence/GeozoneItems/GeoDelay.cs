/*
 * Geofence item adding StartId and Offset, both stored as strings.
 */
namespace Configurator.LayoutModels.Geofence.GeozoneItems;

public class GeoDelay : GeoItem
{
    public string? StartId { get; set; }

    public string? Offset { get; set; }
}
