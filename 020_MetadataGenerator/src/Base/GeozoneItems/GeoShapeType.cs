/*
 * A geozone item that is shown as a Collection component.
 */
using MetadataGenerator.Enums;

namespace MetadataGenerator.Base.GeozoneItems;

public class GeoShapeType: GeoItem
{
    public override ComponentType ComponentType => ComponentType.Collection;
}
