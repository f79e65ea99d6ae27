/*
 * Turns byte sequences into log text in several forms: dash-separated hex, bare hex, ASCII with
 * escape sequences, or a dump with '.' for unprintable bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Configurator.Base.Utils;

public static class LogFormatHelpers
{
    public static string ToHexOrAsciiString(IEnumerable<byte> bytes)
    {
        // A sequence is shown as escaped ASCII only when every byte is 127 or less; an empty
        // sequence passes the test and gives an empty string.
        return bytes.All(b => b <= 127) ? ToAsciiDumpString(bytes) : ToHexString(bytes);
    }

    public static string ToHexString(this IEnumerable<byte> bytes)
    {
        // For example, bytes 0x0A and 0xFF give "0A-FF".
        return String.Join("-", bytes.Select(ToHexString));
    }

    public static string ToHexString(byte b)
    {
        // "X02" always gives two uppercase digits, so 10 becomes "0A".
        return b.ToString("X02");
    }

    public static string ToBareHexString(this IEnumerable<byte> bytes)
    {
        return String.Concat(bytes.Select(ToHexString));
    }

    public static string ToAsciiDumpString(IEnumerable<byte> bytes)
    {
        return String.Concat(bytes.Select(ToAsciiCharString));
    }

    public static string ToDumpString(IEnumerable<byte> bytes)
    {
        return String.Concat(bytes.Select(ToDumpChar));
    }

    public static string ToDumpString2Chars(IEnumerable<byte> bytes)
    {
        return String.Join(" ", bytes.Select(ToDumpChar));
    }

    public static char ToDumpChar(byte b)
    {
        return b is >= 32 and <= 126 ? (char)b : '.';
    }

    public static string ToAsciiCharString(byte b)
    {
        // For example, 0x1B falls outside every named case and becomes "\x1B".
        return b switch
        {
            10 => "\\n",
            13 => "\\r",
            9 => "\\t",
            >= 32 and <= 126 => ((char)b).ToString(),
            _ => $"\\x{b:X02}"
        };
    }

    /// <summary>
    /// Makes the command suitable for logging. The let's human readable commands remain hex-or-ascii readable
    /// while makes the binary commands to be shown as hex strings.
    /// </summary>
    /// <param name="commandBytes">command in bytes</param>
    /// <returns>readable bytes dump string</returns>
    public static string CommandToTraceString(byte[] commandBytes)
    {
        // Commands that start with the ASCII header "FMBX" are always shown as hex; other commands
        // go through ToHexOrAsciiString.
        return LogFormatHelpersMem.CommandToTraceString(commandBytes);
    }
}
