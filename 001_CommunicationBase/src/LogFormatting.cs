using Configurator.Base.Utils;

namespace Communication.Base;

/// <summary>
/// Trace text for bytes sent or received, in the same form as logged commands.
/// </summary>
public static class LogFormatting
{
    public static string FormatForLog(this byte[] bytes) => FormatForLog(bytes, 0, bytes.Length);

    public static string FormatForLog(this byte[] bytes, int offset, int count)
    {
        return LogFormatHelpersMem.CommandToTraceString(bytes.AsMemory(offset, count));
    }
}
