/*
 * Base component for geofence items, holding geozone start, offset and count. ShallowCopy uses
 * MemberwiseClone, so reference-typed members stay shared between the copies.
 */
namespace Configurator.LayoutModels.Geofence.GeozoneItems;

public class GeoItem : Component
{
    public int GeozonesStartId { get; set; }

    public int GeozonesOffset { get; set; }

    public int GeozonesCount { get; set; }

    public virtual int GeoItemId { get; set; }

    public GeoItem ShallowCopy()
    {
        return (GeoItem)MemberwiseClone();
    }
}
