/*
 * Banner kinds, written to JSON as their names instead of numbers.
 */
using System.Text.Json.Serialization;

namespace Configurator.LayoutModels.Banners;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum BannerType
{
    Success,
    Info,
    Error
}
