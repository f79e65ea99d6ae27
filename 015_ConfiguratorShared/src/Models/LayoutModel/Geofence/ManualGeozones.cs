using System.Text.Json.Serialization;
using Configurator.LayoutModels;

namespace Configurator.Shared.Models.LayoutModel.Geofence;

/// <summary>
/// The geozone segments of a layout and the table of zones built from their current values.
/// </summary>
public class ManualGeozones : ILayoutElement
{
    public string StartId { get; set; }

    public List<Segment> Segments { get; set; } = new();

    public GeofenceTable GeofenceTable { get; set; }

    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements => Segments;
}
