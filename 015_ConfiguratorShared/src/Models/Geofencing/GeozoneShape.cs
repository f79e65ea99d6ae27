using System.Text.Json.Serialization;

namespace Configurator.Shared.Models.Geofencing
{
    /// <summary>
    /// Members follow the device values: 1 is a circle, 2 a polygon, and any other value the
    /// two-corner rectangle. Serialized as member names.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum GeozoneShape
    {
        Rectangle,
        Circle,
        Polygon
    }
}
