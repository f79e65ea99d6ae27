using System.Text.Json;
using System.Text.Json.Serialization;

namespace Configurator.Shared.JsonSerialization;

/// <summary>
/// Writes and reads enum members as their lowercase names.
/// </summary>
public class JsonStringEnumLowercaseConverter : JsonStringEnumConverter
{
    public JsonStringEnumLowercaseConverter() : base(new LowercaseNamingPolicy())
    {
    }

    private sealed class LowercaseNamingPolicy : JsonNamingPolicy
    {
        public override string ConvertName(string name) => name.ToLowerInvariant();
    }
}
