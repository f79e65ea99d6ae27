/*
 * Assigns device parameter ids to geozone layout items by geozone index. GetGeozoneElements copies
 * one template item per geozone, while the generic and polygon helpers produce items for a single
 * zone. All of them go through GetGeozoneGeoItemsByGeozoneId or GetPolygonGeoItemByGeozoneId,
 * which compute ParameterId as a start id plus a per-zone offset times the zone index plus an item
 * id. Polygon coordinates are expanded into alternating longitude and latitude items.
 */
using Configurator.LayoutModels;
using Configurator.LayoutModels.Geofence.GeozoneItems;

namespace Configurator.Shared.Helpers;

public static class GeozoneBuilder
{
    /// <summary>
    /// Create IEnumerable of <see cref="ILayoutElement"/> for all configured geozones.
    /// </summary>
    public static IEnumerable<ILayoutElement> GetGeozoneElements(GeoItem geoItem)
    {
        // Each zone gets its own shallow copy, so the template geoItem keeps its ids; a
        // GeozonesCount of 0 gives an empty list.
        var geoItems = new List<ILayoutElement>();

        foreach (var geozoneId in Enumerable.Range(0, geoItem.GeozonesCount))
        {
            geoItems.Add(GetGeozoneGeoItemsByGeozoneId(geoItem, geozoneId, true));
        }

        return geoItems;
    }

    /// <summary>
    /// Get GeoItem with specified Type and GeozoneId
    /// </summary>
    /// <param name="geozoneId">Id of selected geozone</param>
    /// <typeparam name="T">Specific type of GeoItem which ids has will be generate by <paramref name="geozoneId"/></typeparam>
    public static IEnumerable<GeoItem> GetGeoItemByGeozoneId<T>(GeoItem geoItem, int geozoneId) where T : GeoItem
    {
        // At most one item is yielded, and it is geoItem itself with its ParameterId overwritten,
        // not a copy; the change happens only when the sequence is enumerated.
        if (geoItem is T)
        {
            yield return GetGeozoneGeoItemsByGeozoneId(geoItem, geozoneId);
        }
    }
    
    /// <summary>
    /// Return IEnumerable of polygon coordinate items created from the given <see cref="GeoPolygon"/>.
    /// </summary>
    public static IEnumerable<GeoItem> GetGeoPolygonGeoItems(GeoItem geoItem)
    {
        if (geoItem is not GeoPolygon geoPolygon)
        {
            yield break;
        }
        
        // Two items per point, always for zone 0: with PointsCount 2, points 0..3 become Longitude
        // (X3), Latitude (Y3), Longitude (X4), Latitude (Y4).
        foreach (var geoItemId in Enumerable.Range(0, geoPolygon.PointsCount * 2))
        {
            yield return GetPolygonGeoItemByGeozoneId(geoPolygon, 0, geoItemId);
        }
    }

    /// <summary>
    /// Get GeoItem for choice zone. 
    /// </summary>
    /// <param name="geozoneId">Zone index</param>
    /// <param name="createNew">If true, will clone geoItem.</param>
    public static GeoItem GetGeozoneGeoItemsByGeozoneId(GeoItem geoItem, int geozoneId, bool createNew = false)
    {
        var newGeoItem = createNew ? geoItem.ShallowCopy() : geoItem;

        // The type checks run in order and the first match wins. Example for a polygon: StartId
        // 100, Offset 50, zone 2, PolygonId 3 gives 100 + 100 + 3 = 203.
        if (newGeoItem is GeoPolygon geoPolygon)
        {
            newGeoItem.ParameterId = geoPolygon.StartId +
                                     geoPolygon.Offset * geozoneId +
                                     geoPolygon.PolygonId;
        }
        else if (newGeoItem is GeoSmsText)
        {
            newGeoItem.ParameterId = 8025 + geozoneId;
        }
        else if (newGeoItem is GeoSendSmsTo)
        {
            newGeoItem.ParameterId = 7025 + geozoneId;
        }
        else if (newGeoItem is GeoLatitude or GeoLongitude)
        {
            // GeoItemId has to be set from the label before the id formula below reads it; a key
            // not matched in the switch keeps its existing GeoItemId.
            GetLatitudeLongitudeGeoItemId(newGeoItem);
            newGeoItem.ParameterId = newGeoItem.GeozonesStartId
                                     + newGeoItem.GeozonesOffset * geozoneId
                                     + newGeoItem.GeoItemId;
        }
        else
        {
            newGeoItem.ParameterId = newGeoItem.GeozonesStartId +
                                     newGeoItem.GeozonesOffset * geozoneId +
                                     newGeoItem.GeoItemId;
        }

        return newGeoItem;
    }

    private static GeoItem GetPolygonGeoItemByGeozoneId(GeoPolygon geoItem, int geozoneId, int point)
    {
        var newPolygonItem = geoItem.ShallowCopy();

        var isLongPolygon = point % 2 == 0;

        newPolygonItem.Max = isLongPolygon
            ? newPolygonItem.MaxLong
            : newPolygonItem.MaxLat;

        newPolygonItem.Min = isLongPolygon
            ? newPolygonItem.MinLong
            : newPolygonItem.MinLat;

        newPolygonItem.LocalizationKey = isLongPolygon
            ? $"Longitude (X{(point / 2) + 3})"
            : $"Latitude (Y{(point / 2) + 3})";

        newPolygonItem.ParameterId = newPolygonItem.StartId +
                                     newPolygonItem.Offset * geozoneId + point;

        newPolygonItem.PolygonId = point;
        newPolygonItem.CoordinateType = isLongPolygon ? nameof(GeoLongitude) : nameof(GeoLatitude);
        // A numeric delta is shifted down by the point index, so "5" at point 2 becomes "3"; a
        // non-numeric value is kept as is.
        if (int.TryParse(newPolygonItem.VisibilityDependOnIdDelta, out var id))
        {
            newPolygonItem.VisibilityDependOnIdDelta = (id - point).ToString();
        }
        return newPolygonItem;
    }

    private static void GetLatitudeLongitudeGeoItemId(GeoItem geoItem)
    {
        switch (geoItem.LocalizationKey)
        {
            case "Longitude (X1)":
                geoItem.GeoItemId = 6;
                break;
            case "Latitude (Y1)":
                geoItem.GeoItemId = 7;
                break;
            case "Longitude (X2)":
                geoItem.GeoItemId = 8;
                break;
            case "Latitude (Y2)":
                geoItem.GeoItemId = 9;
                break;
        }
    }
}
