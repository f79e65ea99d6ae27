/*
 * Geofence item whose GeoItemId always reads 2, whatever value is assigned.
 */
namespace Configurator.LayoutModels.Geofence.GeozoneItems;

public class GeoEventualRecords : GeoItem
{
    public override int GeoItemId => 2;
}
