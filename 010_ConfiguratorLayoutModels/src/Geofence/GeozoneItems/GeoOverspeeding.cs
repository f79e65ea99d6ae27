namespace Configurator.LayoutModels.Geofence.GeozoneItems;

public class GeoOverspeeding : GeoItem
{
    public override int GeoItemId => 10;
}
