/*
 * Fixed binary layouts and constants for an image header: a packed magic-and-version word inside
 * an 8-byte Gfh header, and the 56-byte Xim header that embeds it along with type, content and
 * storage codes, a file length and a content offset. FirmwareMinifier overlays XimHeader on raw
 * bytes to check the magic, identifier, type, content offset and length. It also writes
 * GfhType.Minified and the new length into its output.
 */
using System.Text;

#nullable disable
namespace A;

internal class Gfh
{
	internal const uint GfhMagic = 5066061u;

	internal const uint AlternateMagic = 1162167621u;

	internal const uint RegionCount = 32u;

	internal const uint DefaultCount = 10u;

	/// <summary>
	/// Keeps the low 24 bits of the packed word, so 0x06000010 gives 0x000010; CheckHeader compares
	/// this result with GfhMagic.
	/// </summary>
	internal static uint Magic(uint value)
	{
		return value & 16777215u;
	}

	/// <summary>
	/// Takes the top 8 bits, so 0x06000010 gives 6; with Magic it splits the word into two parts
	/// that never overlap.
	/// </summary>
	internal static uint Version(uint value)
	{
		return value >> 24;
	}

	internal enum GfhType : ushort
	{
		Type0000 = 0,
		Type0001 = 1,
		Type0002 = 2,
		Type0003 = 3,
		Type0004 = 4,
		Type0005 = 5,
		Type0006 = 6,
		Type0007 = 7,
		Type0008 = 8,
		Type0009 = 9,
		Type000A = 10,
		Type000B = 11,
		Type000C = 12,
		Type000D = 13,
		Type000E = 14,
		Type000F = 15,
		Type0100 = 256,
		Type0200 = 512,
		Type0201 = 513,
		Type0202 = 514,
		Type0203 = 515,
		Type0204 = 516,
		Type0205 = 517,
		Type0206 = 518,
		Type0207 = 519,
		Type0208 = 520,
		Type0209 = 521,
		Type020A = 522,
		Type020B = 523,
		Type020C = 524,
		Type020D = 525,
		Type020E = 526,
		Type0300 = 768,
		Type0301 = 769,
		/// <summary>
		/// FirmwareMinifier stamps this type into the header of its output and treats any input
		/// already carrying it as minified.
		/// </summary>
		Minified = 2304,
		Invalid = 65535
	}

	internal struct Word
	{
		public uint Value;
	}

	/// <summary>
	/// The fields sum to 4 + 2 + 2 = 8 bytes, which matches Length.
	/// </summary>
	internal struct GfhHeader
	{
		public const int Length = 8;

		public uint MagicAndVersion;

		public ushort Size;

		public GfhType Type;
	}
}

internal class Xim
{
	public const uint MaxContentOffset = 1048576u;

	public const uint MaxFileLength = 2147483648u;

	/// <summary>
	/// ErasedWord, InvalidOffset and InvalidLength all equal uint.MaxValue.
	/// </summary>
	public const uint ErasedWord = 4294967295u;

	public const uint InvalidOffset = 4294967295u;

	public const uint InvalidLength = 4294967295u;

	public const uint FlagNone = 0u;

	public const uint FlagFirst = 1u;

	public const uint FlagSecond = 2u;

	/// <summary>
	/// Each get builds a new array from the cached identifier text.
	/// </summary>
	public static byte[] HeaderIdentifier => Encoding.ASCII.GetBytes(EncodedStrings.HeaderIdentifierText());

	internal enum RegionType : ushort
	{
		None = 0,
		Type0001 = 1,
		Type0002 = 2,
		Type0003 = 3,
		Type0004 = 4,
		Type0005 = 5,
		Type0006 = 6,
		Type0007 = 7,
		Type0008 = 8,
		Type0009 = 9,
		Type000A = 10,
		/// <summary>
		/// Each GroupBegin member aliases the first type of its range, and Group0100End and
		/// Group7000End close the ranges 256 to 383 and 28672 to 28927.
		/// </summary>
		Group0100Begin = 256,
		Type0100 = 256,
		Type0101 = 257,
		Type0102 = 258,
		Type0103 = 259,
		Type0104 = 260,
		Type0105 = 261,
		Type0106 = 262,
		Type0107 = 263,
		Type0108 = 264,
		Group0100End = 383,
		Group0180Begin = 384,
		Type0180 = 384,
		Type0181 = 385,
		Type0182 = 386,
		Type0183 = 387,
		Group0200Begin = 512,
		Type0200 = 512,
		Type0201 = 513,
		Group0300Begin = 768,
		Type0300 = 768,
		Type0301 = 769,
		Type0302 = 770,
		Group0400Begin = 1024,
		Type0400 = 1024,
		Type0401 = 1025,
		Type0402 = 1026,
		Group0480Begin = 1152,
		Type0480 = 1152,
		Type0481 = 1153,
		Type0500 = 1280,
		Group7000Begin = 28672,
		Type7000 = 28672,
		Type7001 = 28673,
		Type7002 = 28674,
		Type7003 = 28675,
		Type7004 = 28676,
		Type7005 = 28677,
		Type7006 = 28678,
		Type7007 = 28679,
		Group7000End = 28927,
		Invalid = 65535
	}

	internal enum StorageKind : byte
	{
		Kind0 = 0,
		Kind1 = 1,
		Kind2 = 2,
		Kind3 = 3,
		Kind4 = 4,
		Kind5 = 5,
		Invalid = 255
	}

	internal enum ContentKind : byte
	{
		Kind0 = 0,
		Kind1 = 1,
		Kind2 = 2,
		Kind3 = 3,
		Kind4 = 4,
		Kind5 = 5,
		Kind6 = 6,
		Kind7 = 7,
		Invalid = 255
	}

	/// <summary>
	/// Sequential fields sum to 56 bytes with no gaps: 8 for Header and 12 for Identifier,
	/// FileVersion ending at 24, Type, Content and Storage ending at 28, then seven uints.
	/// </summary>
	internal unsafe struct XimHeader
	{
		public const int Size = 56;

		public Gfh.GfhHeader Header;

		public fixed byte Identifier[12];

		public uint FileVersion;

		public RegionType Type;

		public ContentKind Content;

		public StorageKind Storage;

		public uint Reserved1;

		public uint FileLength;

		public uint Reserved2;

		public uint ContentOffset;

		public uint Reserved3;

		public uint Reserved4;

		public uint Reserved5;
	}
}
