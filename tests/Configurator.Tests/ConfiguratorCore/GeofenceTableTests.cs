using Configurator.Core.LayoutModification;
using Configurator.LayoutModels.Geofence.GeozoneItems;
using Configurator.LayoutServices;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Device;
using Configurator.Shared.Helpers;
using Configurator.Shared.Models.Geofencing;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Models.LayoutModel.Geofence;
using Xunit;

namespace Configurator.Tests.ConfiguratorCore;

public class GeofenceTableTests
{
    [Fact]
    public void The_layout_gets_a_table_row_for_each_zone_that_is_not_off()
    {
        // The values below are given column by column in this item order, and the lookup loop
        // relies on it.
        GeoItem[] items =
        [
            new GeoPriority(), new GeoShapeType(), new GeoGenerateEvent(), new GeoRadius(),
            new GeoLatitude { LocalizationKey = "Latitude (Y1)" }, new GeoLongitude { LocalizationKey = "Longitude (X1)" },
            new GeoLatitude { LocalizationKey = "Latitude (Y2)" }, new GeoLongitude { LocalizationKey = "Longitude (X2)" }
        ];
        foreach (var item in items)
        {
            (item.GeozonesStartId, item.GeozonesOffset, item.GeozonesCount) = (20000, 20, 2);
        }

        var zones = new ManualGeozones { Segments = items.Select(item => new Segment { Component = item }).ToList() };
        var segment = new Segment { ManualGeofence = new ManualGeofence { ManualGeozones = zones } };
        var layout = new Layout { MenuItems = [new MenuItem { Frames = [new Frame { Blocks = [new Block { Segments = [segment] }] }] }] };
        // Zone 0 reads 2/1/3 for priority, shape and event; zone 1 has priority 0, is off and gets
        // no row.
        string[][] values = [["2", "1", "3", "500", "54.1", "25.2", "54.2", "25.3"], ["0", "1", "1", "", "", "", "", ""]];
        var contexts = new Dictionary<int, ParameterContext>();
        for (var zone = 0; zone < 2; zone++)
        {
            for (var i = 0; i < items.Length; i++)
            {
                // Resolves each item's parameter id for the given zone index.
                var id = GeozoneBuilder.GetGeozoneGeoItemsByGeozoneId(items[i], zone, true).ParameterId;
                contexts[id] = new ParameterContext { ParameterProperties = new ParameterMetadata { ParameterId = id, ParameterValue = values[zone][i] } };
            }
        }

        new ComponentsUpdater(new CurrentDevice()).UpdateLayoutElementWithLatestValues(layout, contexts, new ConfigurationTranslator(null));

        Assert.Equal(2, zones.GeofenceTable.MaxRowsCount);
        var row = Assert.Single(zones.GeofenceTable.Rows);
        // The row keeps zone index 0 as its id; the values 2, 1 and 3 map to High, Circle and
        // EnterOrLeave.
        Assert.Equal((0, GeozoneShape.Circle, PriorityStatus.High, GenerateEventStatus.EnterOrLeave, "500"),
            (row.Id, row.Shape, row.Priority, row.GenerateEvent, row.Radius));
        // Each coordinate is built longitude first, from the X item, then latitude, from the Y
        // item.
        Assert.Equal([new("25.2", "54.1"), new("25.3", "54.2")], row.Coordinates);
    }
}
