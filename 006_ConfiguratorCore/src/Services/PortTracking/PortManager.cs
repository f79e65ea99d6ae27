/*
 * Tracks which hub connection owns which port and, for debug ports, owns the DebugPortReader that
 * streams that port. ConnectAsync asks the port tracker whether a port is a debug port. Other
 * ports are only reported as available when the tracker already marks them connected. A debug port
 * is claimed in the port-to-client map, marked connected and given a fresh reader. Disconnects run
 * in reverse order: stop the reader, mark the port disconnected, then release the claim. A reader
 * that closes on its own raises OnClose, which removes and disposes it here.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Communication.Debug;
using Configurator.Logging.Base;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Web;
using Resources = Configurator.StaticResources.Resources;

namespace Configurator.Core.Services.PortTracking;

public sealed class PortManager : IPortManager, IDisposable
{
    private readonly ITerminalHubPublisher _hubPublisher;
    private readonly ILoggerFactory _loggerFactory;
    private readonly IMessageTableLocator _messageTableLocator;
    private readonly IPortTracker _portTracker;

    private readonly ConcurrentDictionary<string, DebugPortReader> _debugPortReaders = new();
    /// <summary>
    /// Maps a port name to the hub connection id that claimed it; only debug ports connected
    /// through ConnectAsync get an entry.
    /// </summary>
    private readonly ConcurrentDictionary<string, string> _portToClientMap = new();

    public PortManager(IPortTracker portTracker,
        ITerminalHubPublisher hubPublisher, 
        IMessageTableLocator messageTableLocator,
        ILoggerFactory loggerFactory)
    {
        _portTracker = portTracker;
        _hubPublisher = hubPublisher;
        _messageTableLocator = messageTableLocator;
        _loggerFactory = loggerFactory;
    }

    private void Dispose(bool disposing)
    {
        if (!disposing) return;
        // Only the readers are disposed; the maps and the tracker's connected flags are left as
        // they are.
        foreach (var reader in _debugPortReaders) reader.Value.Dispose();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    ~PortManager()
    {
        Dispose(false);
    }

    public Task<Result> ConnectAsync(string portName, string hubConnectionId, CancellationToken ct)
    {
        if (string.IsNullOrWhiteSpace(portName))
            return Task.FromResult(Result.Fail(string.Format(Resources.InvalidPortNameFmt0, portName)));
        try
        {
            // For a port that is not a debug port, nothing is claimed or started; the call only
            // reports whether the tracker already has it connected.
            if (!_portTracker.IsDebugPort(portName))
            {
                if (_portTracker.IsConnected(portName))
                    return Task.FromResult(Result.Ok());
                return Task.FromResult(Result.Fail(string.Format(Resources.DevicePortOnlyAvailableWhenConnectedToEditorFmt0, portName)));
            }
        }
        catch (ArgumentOutOfRangeException)
        {
            return Task.FromResult(Result.Fail(string.Format(Resources.PortNotFoundFmt0, portName)));
        }
        if (_portTracker.IsConnected(portName))
            return Task.FromResult(Result.Fail(string.Format(Resources.AlreadyConnectedFmt0, portName)));
        // TryAdd is the atomic claim: if two callers pass the IsConnected check for the same port,
        // only the first insert wins and the other gets the same failure.
        if (!_portToClientMap.TryAdd(portName, hubConnectionId))
            return Task.FromResult(Result.Fail(string.Format(Resources.AlreadyConnectedFmt0, portName)));
        
        _portTracker.SetConnected(portName);
        if (_portTracker.IsDebugPort(portName)) TryStartDebugPortReader(portName);
        return Task.FromResult(Result.Ok());
    }

    public Task<Result> DisconnectAsync(string portName, string hubConnectionId, CancellationToken ct)
    {
        if (string.IsNullOrWhiteSpace(portName))
            return Task.FromResult(Result.Fail(string.Format(Resources.InvalidPortNameFmt0, portName)));

        // Only the connection that claimed the port may release it; a missing entry or a different
        // id throws rather than returning a failed result.
        if (!_portToClientMap.TryGetValue(portName, out var portConnectionId)
            || portConnectionId != hubConnectionId)
            throw new UnauthorizedAccessException(
                $"ConnectionId `{hubConnectionId}` is not associated with port `{portName}`");

        return Task.FromResult(Disconnect(portName, ct));
    }

    public Task<Result> DisconnectAsync(string hubConnectionId, CancellationToken ct)
    {
        // The snapshot is taken with ToArray so that Disconnect can remove entries during the
        // loop.
        var portNames = _portToClientMap
            .Where(portConnection => portConnection.Value == hubConnectionId)
            .Select(portConnection => portConnection.Key).ToArray();

        if (portNames.Length == 0)
            throw new UnauthorizedAccessException("ConnectionId `" + hubConnectionId + "` does not have a connection");

        foreach (var portName in portNames) Disconnect(portName, ct);
        return Task.FromResult(Result.Ok());
    }

    public Result RedirectDebugPortLog(string portName, string fileName)
    {
        if (!_debugPortReaders.TryGetValue(portName, out var debugPortReader))
            return Result.Fail(string.Format(Resources.PortIsNotTrackedFmt0, portName));

        return debugPortReader.RedirectDebugPortLog(fileName);
    }

    public Result StopDebugPortLog(string portName)
    {
        if (!_debugPortReaders.TryGetValue(portName, out var debugPortReader))
            return Result.Fail(string.Format(Resources.PortIsNotTrackedFmt0, portName));

        return debugPortReader.StopDebugPortLog();
    }

    private Result Disconnect(string portName, CancellationToken cancellationToken)
    {
        // Cancellation is checked once up front; after that the three steps run to completion.
        cancellationToken.ThrowIfCancellationRequested();
        TryStopDebugPortReader(portName);
        _portTracker.SetDisconnected(portName);
        _portToClientMap.TryRemove(portName, out _);
        return Result.Ok();
    }

    private void TryStopDebugPortReader(string portName)
    {
        if (!_debugPortReaders.TryRemove(portName, out var reader)) return;
        if (reader == null) return;
        reader.OnClose -= Reader_OnClose;
        reader.Dispose();
    }

    private void TryStartDebugPortReader(string portName)
    {
        // Any existing reader for this port is stopped first, so its OnClose handler and port are
        // released before a new one opens.
        TryStopDebugPortReader(portName);
        var debugPortReader = new DebugPortReader(portName, _hubPublisher, _messageTableLocator, _loggerFactory);
        debugPortReader.OnClose += Reader_OnClose;
        _debugPortReaders.TryAdd(portName, debugPortReader);
    }

    private void Reader_OnClose(object? sender, string e)
    {
        // The event argument is the port name, so a reader that failed to open or initialise is
        // removed from the map and disposed.
        TryStopDebugPortReader(e);
    }
}
