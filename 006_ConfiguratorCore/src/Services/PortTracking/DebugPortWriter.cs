using System.IO;
using Communication.Debug;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Core.Services.PortTracking;

/// <summary>
/// Appends the debug port's messages to a log file while a redirect is set, one line per message
/// with its time.
/// </summary>
public sealed class DebugPortWriter
{
    private readonly string _portName;
    private readonly CancellationToken _ct;
    private readonly object _lock = new();
    private StreamWriter? _writer;

    public DebugPortWriter(string portName, CancellationToken ct)
    {
        _portName = portName;
        _ct = ct;
    }

    public Result RedirectDebugPortLog(string fileName)
    {
        lock (_lock)
        {
            try
            {
                _writer?.Dispose();
                _writer = new StreamWriter(fileName, append: true) { AutoFlush = true };
                return Result.Ok();
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or ArgumentException or NotSupportedException)
            {
                _writer = null;
                return Result.Fail(string.Format(Resources.UnableToOpenFmt0, fileName));
            }
        }
    }

    public Result StopDebugPortLog()
    {
        lock (_lock)
        {
            if (_writer is null)
            {
                return Result.Fail(Resources.FailedToDisableLog);
            }

            _writer.Dispose();
            _writer = null;
            return Result.Ok();
        }
    }

    public void OnNext(DebugPacket packet)
    {
        lock (_lock)
        {
            if (_writer is not null && !_ct.IsCancellationRequested)
            {
                _writer.WriteLine($"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{_portName}] {packet.Message}");
            }
        }
    }

    public void OnCompleted()
    {
        lock (_lock)
        {
            _writer?.Dispose();
            _writer = null;
        }
    }
}
