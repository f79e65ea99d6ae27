/*
 * Link box button styles, serialized to JSON by name.
 */
using System.Text.Json.Serialization;

namespace Configurator.LayoutModels.Enums;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum LinkBoxStyle
{
    ButtonPrimary,
    ButtonSecondary
}
