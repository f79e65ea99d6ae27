using System.Linq;
using Configurator.LayoutModels.Extensions;
using Configurator.LayoutModels.Geofence.GeozoneItems;
using Configurator.Shared.Helpers;
using Configurator.Shared.Models.LayoutModel.Geofence;

namespace Configurator.Core.Helpers.AfterMaps
{
    /// <summary>
    /// Provides methods for mapping geocoordinates component properties after the main mapping process.
    /// </summary>
    public static class GeoCoordinatesAfterMaps
    {
        /// <summary>
        /// Replaces the polygon element of the container with its GEO items.
        /// </summary>
        /// <param name="geoCoordinates">Geo coordinates element.</param>
        public static void CreatePolygonGeoItems(GeoCoordinates geoCoordinates)
        {
            // Only the first polygon is replaced; any further polygons remain untouched.
            GeoPolygon? polygon = geoCoordinates.FindAllElements<GeoPolygon>()
                .FirstOrDefault();
            if (polygon == null)
                return;
        
            var geoItems = GeozoneBuilder.GetGeoPolygonGeoItems(polygon);
            // Geo items are appended at the end of the list rather than at the polygon's position,
            // and the polygon is then removed.
            geoCoordinates.Components.AddRange(geoItems);
            geoCoordinates.Components.Remove(polygon);
        }
    }
}
