/*
 * Builds a geofence table from the manual geozone layout items and their current parameter values,
 * and stores it on the ManualGeozones object. Create loops over geozone ids from 0 up to the
 * GeozonesCount of the first geo item. For each id it takes one item per geo item through
 * GeozoneBuilder and passes them to CreateGeofenceTableRow. That method looks up each item's
 * ParameterContext by ParameterId and adds a row unless a required item or context is missing or
 * the priority is "0". Coordinates come from two corner latitude/longitude pairs and from polygon
 * items taken two at a time. Parameter strings are mapped to shape, priority and event enums.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Configurator.LayoutModels;
using Configurator.LayoutModels.Extensions;
using Configurator.LayoutModels.Geofence.GeozoneItems;
using Configurator.LayoutModels.Localization;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Helpers;
using Configurator.Shared.Models.Geofencing;
using Configurator.Shared.Models.LayoutModel.Geofence;

namespace Configurator.Core.Geofence
{
    public static class GeofenceTableCreator
    {
        public static void Create(IDictionary<int, ParameterContext> parameterContexts, ManualGeozones manualGeozones)
        {
            var geofenceTable = new GeofenceTable();
            var allGeoItems = manualGeozones.FindAllGeoItems();
            // With no geo items the count is 0, so the loop is skipped and an empty table with
            // MaxRowsCount 0 is still assigned.
            var geozoneItemCount = allGeoItems.FirstOrDefault()?.GeozonesCount ?? 0;

            foreach (var geozoneId in Enumerable.Range(0, geozoneItemCount))
            {
                // Select is deferred, so the mapping runs again each time the row builder
                // enumerates the sequence with FirstOrDefault.
                var geozoneGeoItemsByGeozoneId = allGeoItems
                    .Select(x => GeozoneBuilder.GetGeozoneGeoItemsByGeozoneId(x, geozoneId, true));
                
                CreateGeofenceTableRow(geozoneGeoItemsByGeozoneId, geozoneId, geofenceTable, parameterContexts);
            }

            // MaxRowsCount is the zone count, not the number of rows added, because skipped zones
            // add no row.
            geofenceTable.MaxRowsCount = geozoneItemCount;
            manualGeozones.GeofenceTable = geofenceTable;
        }

        private static void CreateGeofenceTableRow(IEnumerable<GeoItem> geoItems, int geozoneId, GeofenceTable geofenceTable,
            IDictionary<int, ParameterContext> parameterContexts)
        {
            // Only the first item of each type is used. Radius and frame border are optional, and
            // the other five are required below.
            var priority = geoItems.FirstOrDefault(x => x is GeoPriority);
            var shapeType = geoItems.FirstOrDefault(x => x is GeoShapeType);
            var generateEvent = geoItems.FirstOrDefault(x => x is GeoGenerateEvent);
            var gpsData1 = geoItems.FirstOrDefault(x => x is GeoLatitude);
            var gpsData2 = geoItems.FirstOrDefault(x => x is GeoLongitude);
            var gpsData3 = geoItems.FirstOrDefault(x => x is GeoRadius);
            var frameBorder = geoItems.FirstOrDefault(x => x is GeoFrameBorder);

            // If any required item is absent, no row is added for this zone.
            if (new List<GeoItem> {priority, shapeType, generateEvent, gpsData1, gpsData2}.Any(x => x == null))
            {
                return;
            }

            if (priority is null || !parameterContexts.TryGetValue(priority.ParameterId, out var priorityParameter))
            {
                return;
            }

            if (shapeType is null || !parameterContexts.TryGetValue(shapeType.ParameterId, out var shapeTypeParameter))
            {
                return;
            }

            if (generateEvent is null || !parameterContexts.TryGetValue(generateEvent.ParameterId, out var generateEventParameter))
            {
                return;
            }

            if (gpsData1 is null || !parameterContexts.TryGetValue(gpsData1.ParameterId, out var geoGpsData1Parameter))
            {
                return;
            }

            if (gpsData2 is null || !parameterContexts.TryGetValue(gpsData2.ParameterId, out var geoGpsData2Parameter))
            {
                return;
            }

            // A missing radius or frame border item, or a missing context for it, reaches the row
            // as a null value instead of stopping the row.
            ParameterContext? gpsData3Parameter = null;
            if (gpsData3 is not null)
            {
                parameterContexts.TryGetValue(gpsData3.ParameterId, out gpsData3Parameter);
            }

            ParameterContext? frameBorderParameter = null;
            if (frameBorder is not null)
            {
                parameterContexts.TryGetValue(frameBorder.ParameterId, out frameBorderParameter);
            }

            // A priority value of "0" leaves the zone out of the table. Any other string adds a
            // row, and strings the priority switch does not map become Off.
            if (priorityParameter?.ParameterProperties.ParameterValue != "0")
            {
                var shape = GetGeozoneShape(shapeTypeParameter!);
                var priorityParam = GetGeozonePriority(priorityParameter);
                var generateEventParam = GetGeozoneGenerateEvente(generateEventParameter);

                var coordinates = GetGeozoneCoordinates(geoItems, parameterContexts);

                geofenceTable.Rows.Add(GeofenceRow.CreateGeofenceRow(shape, priorityParam, generateEventParam,
                    gpsData3Parameter?.ParameterProperties?.ParameterValue, frameBorderParameter?.ParameterProperties?.ParameterValue,
                    coordinates, geozoneId));
            }
        }

        private static List<GeofenceRow.GeozoneCoordinates> GetGeozoneCoordinates(IEnumerable<GeoItem> geoItems,
            IDictionary<int, ParameterContext> parameterContexts)
        {
            var coordinates = new List<GeofenceRow.GeozoneCoordinates>();

            // The corners are picked by localization key as well as type, because a zone can hold
            // several latitude and longitude items.
            var p1Y = geoItems.FirstOrDefault(x =>
                x is GeoLatitude && ((Localized)x).LocalizationKey == "Latitude (Y1)");
            var p1X = geoItems.FirstOrDefault(x =>
                x is GeoLongitude && ((Localized)x).LocalizationKey == "Longitude (X1)");
            var p2Y = geoItems.FirstOrDefault(x =>
                x is GeoLatitude && ((Localized)x).LocalizationKey == "Latitude (Y2)");
            var p2X = geoItems.FirstOrDefault(x =>
                x is GeoLongitude && ((Localized)x).LocalizationKey == "Longitude (X2)");

            // Both corners are added only if all four items and all four contexts are found. They
            // are added first corner then second, each as (longitude X, latitude Y).
            if (new List<GeoItem?> {p1Y, p1X, p2Y, p2X}.All(x => x is not null)
                && parameterContexts.TryGetValue(p1Y!.ParameterId, out var p1YParameter)
                && parameterContexts.TryGetValue(p1X!.ParameterId, out var p1XParameter)
                && parameterContexts.TryGetValue(p2Y!.ParameterId, out var p2YParameter)
                && parameterContexts.TryGetValue(p2X!.ParameterId, out var p2XParameter)
            )
            {
                coordinates.Add(new GeofenceRow.GeozoneCoordinates(p1XParameter.ParameterProperties.ParameterValue, p1YParameter.ParameterProperties.ParameterValue));
                coordinates.Add(new GeofenceRow.GeozoneCoordinates(p2XParameter.ParameterProperties.ParameterValue, p2YParameter.ParameterProperties.ParameterValue));
            }

            // Polygon items are sorted by PolygonId and paired. The first of each pair is read as
            // Y and the second as X. For example, ids 0–4 give pairs (0,1), (2,3) and (4), and the
            // single-item chunk is skipped. A pair is also skipped if either context is missing.
            foreach (var polygons in geoItems.OfType<GeoPolygon>().OrderBy(x => x.PolygonId)
                         .Chunk(2))
            {
                if (polygons.Length == 2 &&
                    parameterContexts.TryGetValue(polygons[0].ParameterId, out var polyYParameter) &&
                    parameterContexts.TryGetValue(polygons[1].ParameterId, out var polyXParameter))
                {
                    coordinates.Add(new GeofenceRow.GeozoneCoordinates(polyXParameter.ParameterProperties.ParameterValue, polyYParameter.ParameterProperties.ParameterValue));
                }
            }

            return coordinates;
        }

        private static GenerateEventStatus GetGeozoneGenerateEvente(ParameterContext generateEventParameter)
        {
            // "1", "2" and "3" map to Enter, Leave and EnterOrLeave. Every other string, including
            // "0", gives Off.
            return generateEventParameter.ParameterProperties.ParameterValue switch
            {
                "1" => GenerateEventStatus.Enter,
                "2" => GenerateEventStatus.Leave,
                "3" => GenerateEventStatus.EnterOrLeave,
                _ => GenerateEventStatus.Off,
            };
        }

        private static PriorityStatus GetGeozonePriority(ParameterContext priorityParameter)
        {
            // "1", "2" and "3" map to Low, High and Extreme. Every other string gives Off.
            return priorityParameter.ParameterProperties.ParameterValue switch
            {
                "1" => PriorityStatus.Low,
                "2" => PriorityStatus.High,
                "3" => PriorityStatus.Extreme,
                _ => PriorityStatus.Off,
            };
        }

        private static GeozoneShape GetGeozoneShape(ParameterContext shapeParameter)
        {
            // Strings other than "1" and "2" give the enum's zero value.
            return shapeParameter.ParameterProperties.ParameterValue switch
            {
                "1" => GeozoneShape.Circle,
                "2" => GeozoneShape.Polygon,
                _ => 0,
            };
        }
    }
}
