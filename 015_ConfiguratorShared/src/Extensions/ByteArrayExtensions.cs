using System.Collections.Generic;
using System.Linq;

namespace Configurator.Shared.Extensions;

public static class ByteArrayExtensions
{
    /// <summary>
    /// Cuts the bytes into pieces of the given size; the last piece holds what is left.
    /// </summary>
    public static IEnumerable<byte[]> Split(this byte[] bytes, int size) => bytes.Chunk(size);
}
