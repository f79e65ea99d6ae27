/*
 * Polygon geofence item holding a point range, long-valued bounding limits and a settable
 * CoordinateType. DependenceName is ParameterId plus the parsed id delta, or else the class name.
 */
namespace Configurator.LayoutModels.Geofence.GeozoneItems;

public class GeoPolygon : GeoItem
{
    public int StartId { get; set; }

    public int Offset { get; set; }

    public int PointsCount { get; set; }

    public long MinLat { get; set; }

    public long MaxLat { get; set; }

    public long MinLong { get; set; }

    public long MaxLong { get; set; }

    public int PolygonId { get; set; }

    public override string DependenceName => int.TryParse(VisibilityDependOnIdDelta, out var result)
        ? (ParameterId + result).ToString()
        : GetType().Name;

    public string? CoordinateType { get; set; }

    /// <summary>
    /// This method hides GeoItem.ShallowCopy using new, so a call through a GeoItem-typed reference
    /// returns a GeoItem.
    /// </summary>
    public new GeoPolygon ShallowCopy()
    {
        return (GeoPolygon)MemberwiseClone();
    }
}
