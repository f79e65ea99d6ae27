/*
 * Copies length bytes starting at startIndex into a new array, and Buffer.BlockCopy throws if that
 * range is out of bounds.
 */
namespace Configurator.Shared.DeviceInternalStatuses.Extensions;

public static class ByteArrayExtension
{
    public static byte[] SubArray(this byte[] bytes, int startIndex, int length)
    {
        var result = new byte[length];
        Buffer.BlockCopy(bytes, startIndex, result, 0, length);
        return result;
    }
}
