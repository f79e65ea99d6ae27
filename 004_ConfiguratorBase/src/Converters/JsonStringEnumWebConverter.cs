/*
 * Serializes enums as camelCase names; the true argument also allows integer values.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Configurator.Base.Converters;

public class JsonStringEnumWebConverter : JsonStringEnumConverter
{
    public JsonStringEnumWebConverter() : base(JsonNamingPolicy.CamelCase, true)
    {
    }
}
