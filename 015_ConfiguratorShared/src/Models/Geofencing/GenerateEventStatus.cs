using System.Text.Json.Serialization;

namespace Configurator.Shared.Models.Geofencing
{
    /// <summary>
    /// Serialized as member names.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum GenerateEventStatus
    {
        NoEvent,
        OnExit,
        OnEntrance,
        OnBoth
    }
}
