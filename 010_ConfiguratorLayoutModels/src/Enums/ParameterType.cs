/*
 * Parameter value types with explicit numbers 0 to 23, so reordering keeps their values. JSON
 * still carries the names.
 */
using System.Text.Json.Serialization;

namespace Configurator.LayoutModels.Enums;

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
    Dallas = 11,
    Text = 12,
    Undefined = 13,
    Single = 14,
    Integer = 15,
    IpAddress = 16,
    Ipv6Address = 17,
    Enum = 18,
    SString = 19,
    Uint8 = 20,
    Uint16 = 21,
    Uint32 = 22,
    Uint = 23
}
