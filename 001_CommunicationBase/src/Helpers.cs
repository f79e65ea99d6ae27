namespace Communication.Base;

/// <summary>
/// Byte-sequence searches over a window of a buffer; indexes returned are into the whole buffer.
/// </summary>
public static class Helpers
{
    /// <summary>
    /// True when source holds sequence starting at offset.
    /// </summary>
    public static bool CompareSequence(byte[] source, byte[] sequence, int offset)
    {
        return source.Length >= offset + sequence.Length && source.AsSpan(offset, sequence.Length).SequenceEqual(sequence);
    }

    public static int IndexOf(byte[] buffer, int offset, int count, byte value)
    {
        return ToBufferIndex(buffer.AsSpan(offset, count).IndexOf(value), offset);
    }

    public static int IndexOf(byte[] buffer, int offset, int count, byte[] pattern)
    {
        return IndexOf(buffer, offset, count, pattern, 0, pattern.Length);
    }

    public static int IndexOf(byte[] buffer, int offset, int count, byte[] pattern, int patternOffset, int patternCount)
    {
        return ToBufferIndex(buffer.AsSpan(offset, count).IndexOf(pattern.AsSpan(patternOffset, patternCount)), offset);
    }

    private static int ToBufferIndex(int index, int offset) => index < 0 ? -1 : offset + index;
}
