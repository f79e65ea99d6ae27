/*
 * Geofence item whose GeoItemId always reads 3, whatever value is assigned.
 */
namespace Configurator.LayoutModels.Geofence.GeozoneItems;

public class GeoFrameBorder : GeoItem
{
    public override int GeoItemId => 3;
}
