using System.Text;
using Configurator.Base.Converters;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses;

/// <summary>
/// One status value as the device sent it: its type code, its raw bytes and the value they hold.
/// </summary>
public sealed class StatusData
{
    // Type codes of status values and the width of each fixed-size one; 10 (text) and 11 (raw
    // bytes) carry a 2-byte length before the value. Code 7 is the 8-byte value the single
    // parameter reply holds.
    private static readonly int[] FixedWidths = { 1, 1, 2, 2, 4, 4, 8, 8, 4, 8 };

    private const byte TextType = 10;
    private const byte BytesType = 11;

    public StatusData(byte type, byte[] byteValue)
    {
        Type = type;
        ByteValue = byteValue;
        ConvertedValue = Convert(type, byteValue);
    }

    public byte Type { get; }

    public byte[] ByteValue { get; }

    public object ConvertedValue { get; }

    /// <summary>
    /// Reads one value of the given type at offset; false when the type is unknown or the bytes
    /// run short.
    /// </summary>
    internal static bool TryRead(byte[] buffer, int offset, byte type, out StatusData data, out int length)
    {
        data = null;
        length = 0;
        var header = 0;
        if (type < FixedWidths.Length)
        {
            length = FixedWidths[type];
        }
        else if (type is TextType or BytesType && buffer.Length >= offset + 2)
        {
            header = 2;
            length = EndianBitConverter.Big.ToUInt16(buffer, offset);
        }
        else
        {
            return false;
        }

        if (buffer.Length < offset + header + length)
            return false;

        data = new StatusData(type, buffer.AsSpan(offset + header, length).ToArray());
        length += header;
        return true;
    }

    private static object Convert(byte type, byte[] bytes)
    {
        return type switch
        {
            0 => bytes[0],
            1 => (sbyte)bytes[0],
            2 => EndianBitConverter.Big.ToUInt16(bytes, 0),
            3 => EndianBitConverter.Big.ToInt16(bytes, 0),
            4 => EndianBitConverter.Big.ToUInt32(bytes, 0),
            5 => EndianBitConverter.Big.ToInt32(bytes, 0),
            6 => EndianBitConverter.Big.ToInt64(bytes, 0),
            7 => EndianBitConverter.Big.ToUInt64(bytes, 0),
            8 => EndianBitConverter.Big.ToSingle(bytes),
            9 => EndianBitConverter.Big.ToDouble(bytes),
            TextType => Encoding.ASCII.GetString(bytes),
            _ => bytes
        };
    }

    public override string ToString() => ConvertedValue is byte[] ? BitConverter.ToString(ByteValue) : $"{ConvertedValue}";
}
