/*
 * Geofence item with no members beyond those inherited from GeoItem.
 */
namespace Configurator.LayoutModels.Geofence.GeozoneItems;

public class GeoSmsText : GeoItem
{
}
