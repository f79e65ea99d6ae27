/*
 * Holds the exception texts, parameter names, the header identifier and two field names as one
 * masked byte table. The static constructor unmasks the table in place once, and each text is then
 * handed out lazily. Each accessor decodes a fixed slice as UTF-8 on its first call and stores the
 * result in its own cache slot, so later calls return that same string.
 */
using System.Runtime.InteropServices;
using System.Text;

#nullable disable
namespace A;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal class EncodedStrings
{
	internal static byte[] data;

	internal static string[] cache;

	static EncodedStrings()
	{
		cache = new string[8];
		data = new byte[]
		{
			236, 226, 228, 236, 241, 230, 226, 235, 237, 163,
			194, 216, 210, 194, 215, 228, 200, 220, 205, 212,
			219, 209, 200, 157, 194, 210, 196, 217, 226, 216,
			242, 220, 230, 238, 168, 250, 230, 238, 224, 225,
			162, 225, 229, 161, 231, 167, 242, 228, 246, 242,
			252, 185, 238, 254, 232, 245, 178, 231, 255, 177,
			240, 254, 248, 240, 141, 141, 128, 182, 138, 131,
			179, 157, 131, 128, 139, 128, 129, 130, 187, 140,
			148, 157, 151, 148, 161, 154, 132, 137, 128, 146,
			175, 152, 152, 145, 155, 170, 250, 152, 189, 170,
			173, 170, 191, 190, 226, 160, 175, 165, 163, 231,
			173, 182, 250, 181, 183, 173, 254, 190, 176, 177,
			189, 164, 181, 181, 248, 178, 166, 167, 69, 89,
			107, 70, 74, 74, 87, 29, 95, 3, 101, 83,
			84, 72, 86, 102, 85, 95, 93, 4, 69, 14,
			65
		};
		// Unmasks in place by XORing each byte with its index and 0xAA; because this runs in the
		// static constructor, data is unmasked before any accessor reads it.
		for (int i = 0; i < data.Length; i++)
		{
			data[i] = (byte)(data[i] ^ i ^ 0xAA);
		}
	}

	/// <summary>
	/// The slices of the eight accessors sit back to back and together cover all 151 bytes of the
	/// table.
	/// </summary>
	private static string Decode(int index, int offset, int count)
	{
		string text = Encoding.UTF8.GetString(data, offset, count);
		cache[index] = text;
		return text;
	}

	public static string HeaderIdentifierText()
	{
		// With ?? a slot is decoded only while it is still null.
		return cache[0] ?? Decode(0, 0, 10);
	}

	public static string BytesParameterName()
	{
		return cache[1] ?? Decode(1, 10, 5);
	}

	public static string EmptyPathMessage()
	{
		return cache[2] ?? Decode(2, 15, 49);
	}

	public static string PackageInfoFieldName()
	{
		return cache[3] ?? Decode(3, 64, 19);
	}

	public static string ExtraInfoFieldName()
	{
		return cache[4] ?? Decode(4, 83, 14);
	}

	public static string InvalidErrorCodeMessage()
	{
		return cache[5] ?? Decode(5, 97, 28);
	}

	public static string ErrorCodeParameterName()
	{
		return cache[6] ?? Decode(6, 125, 9);
	}

	public static string MessageFormat()
	{
		return cache[7] ?? Decode(7, 134, 17);
	}
}
