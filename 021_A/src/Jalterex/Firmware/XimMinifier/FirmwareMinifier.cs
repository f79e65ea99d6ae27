/*
 * Shrinks an image by keeping its header block and only the regions that its region table selects.
 * An instance wraps the ab value built from a byte array or a path. GetMinifiedSize validates the
 * header and sums the lengths of the kept regions. Minify calls it first, then copies the header
 * block and each kept region in table order into a buffer of that size and stamps the result.
 * Failures surface as FirmwareMinifierException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using A;

#nullable disable
namespace Jalterex.Firmware.XimMinifier;

public class FirmwareMinifier : IDisposable
{
	private const uint XIM_VERSION = 6u;

	private const int CHIPER_KEY_MAGIC_OFFSET = 4;

	private const int PLAIN_KEY_OFFSET = 8;

	private readonly ab xim_file;

	public static uint Version => 6u;

	/// <summary>
	/// sizeof(XimImage) is 56 + 932 = 988, so the header block is 996 bytes, including 8 bytes
	/// beyond XimImage.
	/// </summary>
	private static unsafe uint XIM_HEADER_SIZE => (uint)(sizeof(XimImage) + 8);

	/// <summary>
	/// 996 + 4194304 = 4195300, which is the largest size GetMinifiedSize returns and the largest
	/// FileLength that CheckHeader accepts.
	/// </summary>
	private static unsafe uint XIM_MAX_SIZE => (uint)(sizeof(XimImage) + 8 + 4194304);

	private FirmwareMinifier(ab ptr)
	{
		xim_file = ptr;
	}

	public static FirmwareMinifier FromByteArray(byte[] bytes)
	{
		if (bytes == null)
		{
			throw new ArgumentNullException(EncodedStrings.BytesParameterName());
		}
		return new FirmwareMinifier(new ab(bytes));
	}

	public static FirmwareMinifier FromFile(string pathToFile)
	{
		if (string.IsNullOrEmpty(pathToFile))
		{
			throw new ArgumentException(EncodedStrings.EmptyPathMessage());
		}
		return new FirmwareMinifier(ab.A(pathToFile));
	}

	/// <summary>
	/// This method is not async itself, so a bad path throws at the call rather than being stored
	/// in the returned task.
	/// </summary>
	public static Task<FirmwareMinifier> FromFileAsync(string pathToFile)
	{
		if (string.IsNullOrEmpty(pathToFile))
		{
			throw new ArgumentException(EncodedStrings.EmptyPathMessage());
		}
		return LoadFromFileAsync(pathToFile);
	}

	private static async Task<FirmwareMinifier> LoadFromFileAsync(string pathToFile)
	{
		ab buffer = await ab.a(pathToFile).ConfigureAwait(continueOnCapturedContext: false);
		return new FirmwareMinifier(buffer);
	}

	public void Dispose()
	{
		Dispose(disposing: true);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose(bool disposing)
	{
		xim_file.Dispose();
	}

	public int GetMinifiedSize()
	{
		// The input must be longer than the 996-byte header block, so exactly 996 bytes is
		// rejected.
		if (xim_file.A().Length <= XIM_HEADER_SIZE)
		{
			throw new FirmwareMinifierException(FirmwareMinifierErrorCode.SmallInputBuff);
		}
		XimImage image = xim_file.A<XimImage>(0);
		FirmwareMinifierErrorCode firmwareMinifierErrorCode = CheckHeader(ref image.Header);
		if (firmwareMinifierErrorCode != FirmwareMinifierErrorCode.Success)
		{
			// Input that is already minified is reported at its current length rather than
			// recomputed.
			if (firmwareMinifierErrorCode == FirmwareMinifierErrorCode.FileAlreadyMinified)
			{
				return xim_file.A().Length;
			}
			throw new FirmwareMinifierException(firmwareMinifierErrorCode);
		}
		nint cb = Marshal.OffsetOf<XimImage>(EncodedStrings.PackageInfoFieldName());
		nint cb2 = Marshal.OffsetOf<DlPackage.PackageInfoV2>(EncodedStrings.ExtraInfoFieldName());
		// The table sits at the named field's offset in XimImage plus the named field's offset in
		// PackageInfoV2; the 32 and 16 below match RegionInfo.Size and PackageInfoV2.RegionCount.
		nint ptr = IntPtr.Add(xim_file.a(0), cb.ToInt32() + cb2.ToInt32());
		uint num = XIM_HEADER_SIZE;
		DlPackage.RegionInfo[] array = ab.A<DlPackage.RegionInfo>(ptr, 32, 16).ToArray();
		for (int i = 0; i < array.Length; i++)
		{
			DlPackage.RegionInfo region = array[i];
			// A region is kept when its Type is not None and its Attribute is not 1; for example,
			// kept lengths of 4096 and 512 give 996 + 4608 = 5604.
			if (region.Type != Xim.RegionType.None && region.Attribute != 1)
			{
				num += region.Length;
			}
		}
		// A total still at 996 means no kept region added length, which is treated as an error
		// rather than returned as a header-only result.
		if (num > XIM_HEADER_SIZE)
		{
			if (num <= XIM_MAX_SIZE)
			{
				return (int)num;
			}
			throw new FirmwareMinifierException(FirmwareMinifierErrorCode.XimMaxSizeExceed);
		}
		throw new FirmwareMinifierException(FirmwareMinifierErrorCode.NoAnyValidRegion);
	}

	/// <summary>
	/// The header followed by the regions GetMinifiedSize counts, in table order, with the header
	/// marked Minified and its file length set to the new size. A minified file comes back as is.
	/// </summary>
	public unsafe byte[] Minify()
	{
		int size = GetMinifiedSize();
		byte[] input = xim_file.A();
		// This second header check tells the minified case apart, because GetMinifiedSize then
		// returned the input length without validating any regions.
		if (GetHeaderStatus() == FirmwareMinifierErrorCode.FileAlreadyMinified)
		{
			return (byte[])input.Clone();
		}
		byte[] output = new byte[size];
		int written = (int)XIM_HEADER_SIZE;
		Array.Copy(input, output, written);
		int table = Marshal.OffsetOf<XimImage>(EncodedStrings.PackageInfoFieldName()).ToInt32() + Marshal.OffsetOf<DlPackage.PackageInfoV2>(EncodedStrings.ExtraInfoFieldName()).ToInt32();
		foreach (DlPackage.RegionInfo region in ab.A<DlPackage.RegionInfo>(xim_file.a(table), 32, 16))
		{
			if (region.Type == Xim.RegionType.None || region.Attribute == 1)
			{
				continue;
			}
			// Long arithmetic stops Offset + Length from wrapping around uint before the bound
			// check.
			if ((long)region.Offset + region.Length > input.Length)
			{
				throw new FirmwareMinifierException(FirmwareMinifierErrorCode.OffsetCheckFailed);
			}
			if (written + (long)region.Length > size)
			{
				throw new FirmwareMinifierException(FirmwareMinifierErrorCode.OutbufSizeReached);
			}
			Array.Copy(input, region.Offset, output, written, region.Length);
			written += (int)region.Length;
		}
		// Re-checks that the copied total equals the size GetMinifiedSize summed using the same
		// filter.
		if (written != size)
		{
			throw new FirmwareMinifierException(FirmwareMinifierErrorCode.CalcAndMinifiedNotMatch);
		}
		// Only the type and length are patched in the copied header, so the region table keeps its
		// original Offset values.
		fixed (byte* header = output)
		{
			((Xim.XimHeader*)header)->Header.Type = Gfh.GfhType.Minified;
			((Xim.XimHeader*)header)->FileLength = (uint)size;
		}
		return output;
	}

	internal FirmwareMinifierErrorCode GetHeaderStatus()
	{
		XimImage image = xim_file.A<XimImage>(0);
		return CheckHeader(ref image.Header);
	}

	/// <summary>
	/// The Minified check runs before the offset and length checks, so a minified header passes
	/// whatever those fields hold; the literals match Gfh.GfhMagic and Xim.MaxContentOffset.
	/// </summary>
	private static unsafe FirmwareMinifierErrorCode CheckHeader(ref Xim.XimHeader header)
	{
		if (5066061u != Gfh.Magic(header.Header.MagicAndVersion))
		{
			return FirmwareMinifierErrorCode.BadHeaderMagic;
		}
		fixed (byte* identifier = header.Identifier)
		{
			// The loop compares only as many bytes as HeaderIdentifier holds, at most 10 from its
			// 10-byte slice, so the remaining bytes of the 12-byte field are never compared.
			for (int i = 0; i < Xim.HeaderIdentifier.Length; i++)
			{
				if (identifier[i] != Xim.HeaderIdentifier[i])
				{
					return FirmwareMinifierErrorCode.BadHeaderMagic;
				}
			}
		}
		if (Gfh.GfhType.Minified == header.Header.Type)
		{
			return FirmwareMinifierErrorCode.FileAlreadyMinified;
		}
		if (header.ContentOffset == 0 || 1048576 < header.ContentOffset)
		{
			return FirmwareMinifierErrorCode.BadContentOffset;
		}
		if (header.FileLength == 0 || XIM_MAX_SIZE < header.FileLength)
		{
			return FirmwareMinifierErrorCode.BadHeaderFileLen;
		}
		if (header.ContentOffset > header.FileLength)
		{
			return FirmwareMinifierErrorCode.OffsetCheckFailed;
		}
		return FirmwareMinifierErrorCode.Success;
	}

	/// <summary>
	/// XORs every value into the seed; seed 0 with values 1 and 3 gives 2, and an empty sequence
	/// returns the seed unchanged.
	/// </summary>
	internal static uint Checksum(uint seed, IEnumerable<uint> values)
	{
		uint num = seed;
		foreach (uint item in values)
		{
			num ^= item;
		}
		return num;
	}

	private unsafe static uint Checksum(uint seed, uint* payload, int offset, int length)
	{
		uint num = seed;
		for (int i = 0; i < length; i++)
		{
			num ^= payload[offset + i];
		}
		return num;
	}

	private struct XimImage
	{
		public Xim.XimHeader Header;

		public DlPackage.PackageInfoV2 gfh_dl_package_info;
	}
}
