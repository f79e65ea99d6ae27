/*
 * Geofence item whose GeoItemId always reads 4, whatever value is assigned.
 */
namespace Configurator.LayoutModels.Geofence.GeozoneItems;

public class GeoShapeType : GeoItem
{
    public override int GeoItemId => 4;
}
