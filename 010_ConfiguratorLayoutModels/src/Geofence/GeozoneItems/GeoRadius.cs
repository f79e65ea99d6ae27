/*
 * For a radius item, GeoItemId reads 5. DependenceName is ParameterId plus the parsed id delta; if
 * that fails to parse, it is "GeoRadius".
 */
namespace Configurator.LayoutModels.Geofence.GeozoneItems;

public class GeoRadius : GeoItem
{
    public override string DependenceName => int.TryParse(VisibilityDependOnIdDelta, out var result)
        ? (ParameterId + result).ToString()
        : GetType().Name;

    public override int GeoItemId => 5;

    public string CoordinateType => GetType().Name;
}
