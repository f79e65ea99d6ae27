/*
 * Fixed-size layouts for a download package info block: PackageInfo of 420 bytes, and
 * PackageInfoV2, which repeats those fields and appends sixteen 32-byte RegionInfo entries.
 * FirmwareMinifier reads the V2 block directly after the 56-byte Xim header and walks its region
 * table, using each entry's Type, Offset, Length and Attribute to choose and copy regions.
 */
#nullable disable
namespace A;

internal class DlPackage
{
	internal const string CFG_DL_PACKAGE_ID_NAME = "DL_PACKAGE_ID";

	internal enum Switch
	{
		Off = 0,
		On = 1
	}

	internal unsafe struct PackageInfo
	{
		/// <summary>
		/// The fields sum to 420: 8 + 16 + 128 + 64 = 216, Flag and Padding reach 220, two uints
		/// reach 228, then 128 bytes for Data and 64 for Reserved.
		/// </summary>
		public const int Size = 420;

		public Gfh.GfhHeader Header;

		public fixed byte PackageId[16];

		public fixed byte Name[128];

		public fixed byte Info[64];

		public byte Flag;

		public fixed byte Padding[3];

		public uint Value1;

		public uint Value2;

		public fixed uint Data[32];

		public fixed uint Reserved[16];
	}

	internal unsafe struct PackageInfoV2
	{
		/// <summary>
		/// The first 420 bytes match PackageInfo, and sixteen 32-byte entries follow, giving 420 +
		/// 512 = 932.
		/// </summary>
		public const int Size = 932;

		public const int RegionCount = 16;

		public Gfh.GfhHeader Header;

		public fixed byte PackageId[16];

		public fixed byte Name[128];

		public fixed byte Info[64];

		public byte Flag;

		public fixed byte Padding[3];

		public uint Value1;

		public uint Value2;

		public fixed uint Data[32];

		public fixed uint Reserved[16];

		public RegionInfo m_extra_info_0;

		public RegionInfo m_extra_info_1;

		public RegionInfo m_extra_info_2;

		public RegionInfo m_extra_info_3;

		public RegionInfo m_extra_info_4;

		public RegionInfo m_extra_info_5;

		public RegionInfo m_extra_info_6;

		public RegionInfo m_extra_info_7;

		public RegionInfo m_extra_info_8;

		public RegionInfo m_extra_info_9;

		public RegionInfo m_extra_info_10;

		public RegionInfo m_extra_info_11;

		public RegionInfo m_extra_info_12;

		public RegionInfo m_extra_info_13;

		public RegionInfo m_extra_info_14;

		public RegionInfo m_extra_info_15;
	}

	internal enum PackageMode
	{
		None = 0,
		Primary = 1,
		Secondary = 2
	}

	internal unsafe struct RegionInfo
	{
		/// <summary>
		/// Type 2 + Reserved 2 + three uints + 16 bytes of Extra = 32; the minifier skips entries
		/// whose Type is None or whose Attribute is 1.
		/// </summary>
		public const int Size = 32;

		public Xim.RegionType Type;

		public fixed byte Reserved[2];

		public uint Offset;

		public uint Length;

		public uint Attribute;

		public fixed uint Extra[4];
	}
}
