using Configurator.Shared.Models.Geofencing;

namespace Configurator.Shared.Models.LayoutModel.Geofence;

/// <summary>
/// One active geozone as the zone table lists it.
/// </summary>
public class GeofenceRow
{
    public int Id { get; set; }

    public GeozoneShape Shape { get; set; }

    public PriorityStatus Priority { get; set; }

    public GenerateEventStatus GenerateEvent { get; set; }

    public string Radius { get; set; }

    public string FrameBorder { get; set; }

    public List<GeozoneCoordinates> Coordinates { get; set; } = new();

    /// <summary>
    /// The id is the last argument. The coordinate list is stored by reference, so later edits to
    /// it show in the row.
    /// </summary>
    public static GeofenceRow CreateGeofenceRow(GeozoneShape shape, PriorityStatus priority,
        GenerateEventStatus generateEvent, string radius, string frameBorder, List<GeozoneCoordinates> coordinates,
        int geozoneId)
    {
        return new GeofenceRow
        {
            Id = geozoneId,
            Shape = shape,
            Priority = priority,
            GenerateEvent = generateEvent,
            Radius = radius,
            FrameBorder = frameBorder,
            Coordinates = coordinates
        };
    }

    /// <summary>
    /// Coordinates are kept as text, as given.
    /// </summary>
    public record GeozoneCoordinates(string X, string Y);
}
