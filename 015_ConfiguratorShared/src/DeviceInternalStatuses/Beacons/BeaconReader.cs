using System.Text;

namespace Configurator.Shared.DeviceInternalStatuses.Beacons;

/// <summary>
/// Reads multi-byte integers big-endian, unlike the little-endian base BinaryReader.
/// </summary>
public class BeaconReader : BinaryReader
{
    public BeaconReader(byte[] buffer) : base(new MemoryStream(buffer))
    {
    }

    public override ushort ReadUInt16()
    {
        // Operands are evaluated left to right, so the first byte read is the high byte: 0x12,
        // 0x34 gives 0x1234.
        return (ushort)(ReadByte() << 8 | ReadByte());
    }

    public override short ReadInt16()
    {
        return (short)(ReadByte() << 8 | ReadByte());
    }

    public override uint ReadUInt32()
    {
        return (uint)ReadByte() << 24 | (uint)ReadByte() << 16 | (uint)ReadByte() << 8 | ReadByte();
    }

    public override int ReadInt32()
    {
        // A first byte of 0x80 or more shifts into the sign bit and gives a negative result.
        return ReadByte() << 24 | ReadByte() << 16 | ReadByte() << 8 | ReadByte();
    }

    /// <summary>
    /// Read hexadecimal representation of bytes in HexString (IN BYTES)
    /// </summary>
    /// <param name="length">Number of bytes to read</param>
    /// <returns>Hexadecimal string</returns>
    public string ReadHexString(int length)
    {
        // BitConverter yields "AB-CD"; removing the dashes gives "ABCD", two uppercase digits per
        // byte.
        return BitConverter.ToString(ReadBytes(length)).Replace("-", "");
    }

    /// <summary>
    /// Read ASCII encoded string
    /// </summary>
    /// <param name="length">Number of bytes to read</param>
    /// <returns>Decoded string</returns>
    public string ReadStringAnsi(int length)
    {
        return Encoding.ASCII.GetString(ReadBytes(length));
    }
}
