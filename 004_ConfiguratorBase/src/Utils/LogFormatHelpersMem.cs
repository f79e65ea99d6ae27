using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Configurator.Base.Utils;

/// <summary>
/// ReadOnlyMemory overloads that hand a lazy enumeration of the memory to LogFormatHelpers, so both
/// classes give identical output.
/// </summary>
public static class LogFormatHelpersMem
{
    /// <summary>
    /// The ASCII bytes of "FMBX". Commands that begin with them are always dumped as hex.
    /// </summary>
    static readonly ReadOnlyMemory<byte> FmbxHeader = Encoding.ASCII.GetBytes("FMBX");

    public static string ToHexOrAsciiString(ReadOnlyMemory<byte> bytes)
    {
        return LogFormatHelpers.ToHexOrAsciiString(MemoryMarshal.ToEnumerable(bytes));
    }

    public static string ToHexString(ReadOnlyMemory<byte> bytes)
    {
        return LogFormatHelpers.ToHexString(MemoryMarshal.ToEnumerable(bytes));
    }

    public static string ToBareHexString(ReadOnlyMemory<byte> bytes)
    {
        return LogFormatHelpers.ToBareHexString(MemoryMarshal.ToEnumerable(bytes));
    }

    public static string ToAsciiDumpString(ReadOnlyMemory<byte> bytes)
    {
        return LogFormatHelpers.ToAsciiDumpString(MemoryMarshal.ToEnumerable(bytes));
    }

    public static string ToDumpString(ReadOnlyMemory<byte> bytes)
    {
        return LogFormatHelpers.ToDumpString(MemoryMarshal.ToEnumerable(bytes));
    }

    public static string ToDumpString2Chars(ReadOnlyMemory<byte> bytes)
    {
        return LogFormatHelpers.ToDumpString2Chars(MemoryMarshal.ToEnumerable(bytes));
    }

    /// <summary>
    /// Makes the command suitable for logging. The let's human readable commands remain hex-or-ascii readable
    /// while makes the binary commands to be shown as hex strings.
    /// </summary>
    /// <param name="commandBytes">command in bytes</param>
    /// <returns>readable bytes dump string</returns>
    public static string CommandToTraceString(ReadOnlyMemory<byte> commandBytes)
    {
        // The FMBX check runs before the ASCII test, so such a command is shown as hex even when
        // every byte is at most 127. Input shorter than four bytes, including empty input, never
        // matches and takes the hex-or-ASCII path.
        return commandBytes.Span.StartsWith(FmbxHeader.Span)
            ? ToHexString(commandBytes)
            : ToHexOrAsciiString(commandBytes);
    }
}
