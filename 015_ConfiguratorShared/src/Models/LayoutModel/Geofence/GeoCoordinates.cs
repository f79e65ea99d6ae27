using Configurator.LayoutModels;

namespace Configurator.Shared.Models.LayoutModel.Geofence;

/// <summary>
/// The coordinate group of a geozone; polygon points are expanded into their own geo items.
/// </summary>
public class GeoCoordinates : GroupBox
{
}
