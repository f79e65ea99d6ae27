/*
 * Badge colors; JSON reads and writes go through the attached JsonStringEnumLowercaseConverter.
 */
using System.Text.Json.Serialization;
using Configurator.Shared.JsonSerialization;

namespace Configurator.Shared.Models.DeviceStatus
{
    [JsonConverter(typeof(JsonStringEnumLowercaseConverter))]
    public enum BadgeColors
    {
        Light,
        Neutral,
        Info,
        Success,
        Warning,
        Critical,
    }
}
