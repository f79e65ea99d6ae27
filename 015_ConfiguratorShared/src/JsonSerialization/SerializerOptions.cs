using System.Text.Json;

namespace Configurator.Shared.JsonSerialization;

public static class SerializerOptions
{
    /// <summary>
    /// The web defaults: camel-case names, case-insensitive reading, numbers from strings.
    /// </summary>
    public static readonly JsonSerializerOptions WebSerializerOptions = new(JsonSerializerDefaults.Web);
}
