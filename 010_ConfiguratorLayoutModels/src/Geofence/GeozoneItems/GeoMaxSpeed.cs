namespace Configurator.LayoutModels.Geofence.GeozoneItems;

public class GeoMaxSpeed : GeoItem
{
    public override int GeoItemId => 11;
}
