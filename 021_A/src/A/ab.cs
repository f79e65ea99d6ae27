using System.Runtime.InteropServices;

#nullable disable
namespace A;

/// <summary>
/// A file image pinned in memory until disposed, so its bytes can be read as structs by offset
/// or through a pointer.
/// </summary>
internal sealed class ab : IDisposable
{
	private readonly byte[] _bytes;

	private GCHandle _handle;

	internal ab(byte[] bytes)
	{
		_bytes = bytes;
		_handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
	}

	internal static ab A(string path) => new(File.ReadAllBytes(path));

	internal static async Task<ab> a(string path) => new(await File.ReadAllBytesAsync(path).ConfigureAwait(false));

	internal byte[] A() => _bytes;

	/// <summary>
	/// Reads a struct at a byte offset; it must fit inside the image.
	/// </summary>
	internal T A<T>(int offset) where T : struct => MemoryMarshal.Read<T>(_bytes.AsSpan(offset));

	/// <summary>
	/// The address of the byte at the offset, valid until the image is disposed.
	/// </summary>
	internal nint a(int offset) => _handle.AddrOfPinnedObject() + offset;

	/// <summary>
	/// Reads count structs laid out size bytes apart from ptr on.
	/// </summary>
	internal static IEnumerable<T> A<T>(nint ptr, int size, int count) where T : struct
	{
		for (int i = 0; i < count; i++)
		{
			yield return Marshal.PtrToStructure<T>(ptr + i * size);
		}
	}

	public void Dispose()
	{
		if (_handle.IsAllocated)
		{
			_handle.Free();
		}
	}
}
