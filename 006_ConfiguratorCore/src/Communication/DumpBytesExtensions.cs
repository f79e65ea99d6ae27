namespace Configurator.Core.Communication;

internal static class DumpBytesExtensions
{
    /// <summary>
    /// Cuts the bytes before each place the pattern starts, so every chunk after the first begins
    /// with the pattern: {1, 5, 93, 2, 5, 93} at {5, 93} gives {1}, {5, 93, 2}, {5, 93}.
    /// </summary>
    public static IEnumerable<byte[]> SplitNumberArrayByPattern(this byte[] bytes, byte[] pattern)
    {
        var start = 0;
        for (var i = 1; i <= bytes.Length - pattern.Length; i++)
        {
            if (bytes.AsSpan(i, pattern.Length).SequenceEqual(pattern))
            {
                yield return bytes[start..i];
                start = i;
            }
        }

        yield return bytes[start..];
    }
}
