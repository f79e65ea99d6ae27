using System.Text.Json.Serialization;

namespace Configurator.Shared.Models.Geofencing
{
    /// <summary>
    /// Members follow the device values 0 to 3; serialized as member names.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum PriorityStatus
    {
        Off,
        Low,
        High,
        Extreme
    }
}
