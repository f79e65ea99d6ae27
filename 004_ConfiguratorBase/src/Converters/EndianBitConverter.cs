/*
 * Converts numbers to and from big-endian byte arrays through BinaryPrimitives, and renders byte
 * arrays as text, either as "0x"-prefixed hex or as Latin-1 characters. Each write method in the
 * nested Big class allocates a new buffer sized exactly to its type. Each read method decodes from
 * the start of the array or, for the integer types, from a given offset. No state is kept between
 * calls.
 */
using System.Buffers.Binary;
using System.Text;

namespace Configurator.Base.Converters;

public static class EndianBitConverter
{
    /// <summary>
    /// Characters outside the ASCII range come out as '?', because of Encoding.ASCII's default
    /// replacement fallback.
    /// </summary>
    public static byte[] GetAsciiBytes(string value)
        => Encoding.ASCII.GetBytes(value);

    public static string ToHexString(byte[] bytes)
    {
        // An empty array yields an empty string rather than a bare "0x".
        if (bytes.Length == 0) 
			return string.Empty;

		// BitConverter.ToString gives uppercase pairs joined by dashes, e.g. {0x0A, 0xFF} gives
		// "0A-FF", which becomes "0AFF" here and "0x0AFF" on return.
		string hex = BitConverter.ToString(bytes).Replace("-", "");
        return "0x" + hex;
    }

    public static string ToStringValue(byte[] bytes)
    {
        if (bytes.Length == 0) 
			return string.Empty;

		// Latin-1 maps each byte 0–255 to the character with the same code, so every byte decodes
		// to exactly one character.
		return Encoding.Latin1.GetString(bytes);
    }
    
    public static class Big
    {
        public static byte[] GetBytes(int value)
        {
            // Most significant byte first, e.g. 258 becomes {0x00, 0x00, 0x01, 0x02}.
            byte[] buffer = new byte[4];
            BinaryPrimitives.WriteInt32BigEndian(buffer, value);
            return buffer;
        }

        public static byte[] GetBytes(uint value)
        {
            byte[] buffer = new byte[4];
            BinaryPrimitives.WriteUInt32BigEndian(buffer, value);
            return buffer;
        }

        public static byte[] GetBytes(short value)
        {
            byte[] buffer = new byte[2];
            BinaryPrimitives.WriteInt16BigEndian(buffer, value);
            return buffer;
        }

        public static byte[] GetBytes(ushort value)
        {
            byte[] buffer = new byte[2];
            BinaryPrimitives.WriteUInt16BigEndian(buffer, value);
            return buffer;
        }

        public static byte[] GetBytes(long value)
        {
            byte[] buffer = new byte[8];
            BinaryPrimitives.WriteInt64BigEndian(buffer, value);
            return buffer;
        }

        public static byte[] GetBytes(ulong value)
        {
            byte[] buffer = new byte[8];
            BinaryPrimitives.WriteUInt64BigEndian(buffer, value);
            return buffer;
        }

        public static byte[] GetBytes(float value)
        {
            byte[] buffer = new byte[4];
            BinaryPrimitives.WriteSingleBigEndian(buffer, value);
            return buffer;
        }

        public static byte[] GetBytes(double value)
        {
            byte[] buffer = new byte[8];
            BinaryPrimitives.WriteDoubleBigEndian(buffer, value);
            return buffer;
        }

        /// <summary>
        /// Reads the four bytes starting at position and ignores any bytes after them;
        /// BinaryPrimitives throws ArgumentOutOfRangeException if fewer than four remain, e.g. {0,
        /// 0, 1, 0} at position 0 gives 256.
        /// </summary>
        public static int ToInt32(byte[] bytes, int position = 0)
            => BinaryPrimitives.ReadInt32BigEndian(bytes.AsSpan(position));
        public static uint ToUInt32(byte[] bytes, int position = 0)
            => BinaryPrimitives.ReadUInt32BigEndian(bytes.AsSpan(position));
        public static short ToInt16(byte[] bytes, int position = 0)
            => BinaryPrimitives.ReadInt16BigEndian(bytes.AsSpan(position));

        public static ushort ToUInt16(byte[] bytes, int position = 0)
            => BinaryPrimitives.ReadUInt16BigEndian(bytes.AsSpan(position));

        public static long ToInt64(byte[] bytes, int position = 0)
            => BinaryPrimitives.ReadInt64BigEndian(bytes.AsSpan(position));

        public static ulong ToUInt64(byte[] bytes, int position = 0)
            => BinaryPrimitives.ReadUInt64BigEndian(bytes.AsSpan(position));

        /// <summary>
        /// There is no offset here, so the value is always read from the first four bytes of the
        /// array.
        /// </summary>
        public static float ToSingle(byte[] bytes)
            => BinaryPrimitives.ReadSingleBigEndian(bytes);

        public static double ToDouble(byte[] bytes)
            => BinaryPrimitives.ReadDoubleBigEndian(bytes);
    }
}
