/*
 * For a latitude item, DependenceName is ParameterId plus the parsed VisibilityDependOnIdDelta; if
 * that fails to parse, it is "GeoLatitude".
 */
namespace Configurator.LayoutModels.Geofence.GeozoneItems;

public class GeoLatitude : GeoItem
{
    public override string DependenceName => int.TryParse(VisibilityDependOnIdDelta, out int idDelta)
        ? (ParameterId + idDelta).ToString()
        : GetType().Name;

    public string CoordinateType => GetType().Name;
}
