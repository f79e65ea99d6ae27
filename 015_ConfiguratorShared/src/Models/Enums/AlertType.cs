/*
 * Alert kinds, which the attached JsonStringEnumConverter writes to JSON as member names.
 */
using System.Text.Json.Serialization;

namespace Configurator.Shared.Models.Enums
{
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum AlertType
    {
        Info,
        Critical,
        Warning,
        Success
    }
}
