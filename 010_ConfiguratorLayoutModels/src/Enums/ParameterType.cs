using System.Text.Json.Serialization;

namespace Configurator.LayoutModels.Enums;

/// <summary>
/// Serialized by name; the explicit numbers keep other uses stable.
/// </summary>
[JsonConverter(typeof(JsonStringEnumConverter))]
public enum ParameterType
{
    String = 0,
    Int32 = 1,
    UInt32 = 2,
    Double = 3,
    Float = 4,
    Byte = 5,
    Int16 = 6,
    UInt16 = 7,
    Int64 = 8,
    UInt64 = 9,
    LLS = 10,
    Dallas = 11
}
