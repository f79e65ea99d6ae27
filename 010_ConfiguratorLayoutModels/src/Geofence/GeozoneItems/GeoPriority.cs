/*
 * Geofence item whose GeoItemId always reads 0, whatever value is assigned.
 */
namespace Configurator.LayoutModels.Geofence.GeozoneItems;

public class GeoPriority : GeoItem
{
    public override int GeoItemId => 0;
}
