/*
 * Geofence item whose GeoItemId always reads 1, whatever value is assigned.
 */
namespace Configurator.LayoutModels.Geofence.GeozoneItems;

public class GeoGenerateEvent : GeoItem
{
    public override int GeoItemId => 1;
}
