using System.Text.Json.Serialization;

namespace Configurator.Shared.Models.Geofencing
{
    /// <summary>
    /// Disabled is zero and so the default.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum PriorityStatus
    {
        Disabled,
        Low,
        High,
        Panic
    }
}
