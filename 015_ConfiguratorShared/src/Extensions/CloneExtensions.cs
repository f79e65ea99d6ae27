using System.Text.Json;
using System.Xml.Serialization;

namespace Configurator.Shared.Extensions;

public static class CloneExtensions
{
    /// <summary>
    /// A copy made by writing the object to JSON and reading it back.
    /// </summary>
    public static T DeepCloneViaJson<T>(this T source)
    {
        return source == null ? default : JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(source));
    }

    /// <summary>
    /// A copy made by writing the object to XML and reading it back, so XML attributes decide what
    /// is kept.
    /// </summary>
    public static T DeepCloneViaXml<T>(this T source)
    {
        if (source == null)
            return default;

        var serializer = new XmlSerializer(typeof(T));
        using var stream = new MemoryStream();
        serializer.Serialize(stream, source);
        stream.Position = 0;
        return (T)serializer.Deserialize(stream);
    }
}
