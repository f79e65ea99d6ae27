/*
 * A geozone item for SMS text, shown as a plain TextBox component.
 */
using MetadataGenerator.Enums;

namespace MetadataGenerator.Base.GeozoneItems;

public class GeoSmsText : GeoItem
{
    public override ComponentType ComponentType => ComponentType.TextBox;
}
