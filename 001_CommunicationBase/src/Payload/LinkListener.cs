/*
 * Runs a background loop from construction until disposal that waits for data on a link, reads up
 * to 1024 bytes at a time and feeds them to a transport protocol handler. The handler is built by
 * the supplied factory with this listener as its payload handler, so decoded payloads come back
 * through the EventBasedPayloadHandler base. Dispose cancels the loop, and DisposeAsync also waits
 * for it to finish.
 */
using System.Diagnostics.CodeAnalysis;
using Communication.Base.Interfaces;
using Communication.Base.Protocol;
using EnsureThat;

namespace Communication.Base.Payload;

public class LinkListener : EventBasedPayloadHandler, IAsyncDisposable, IDisposable
{
    private const int InputBufferSize = 1024;
    private readonly ILink _link;
    private readonly ITransportProtocolHandler _transportProtocolHandler;
    private readonly CancellationTokenSource _listenerCTSource;
    private readonly Task _linkListenerTask;
    private bool _isDisposed;

    public LinkListener(
        [NotNull] ILink linkToListen,
        [NotNull] Func<IPayloadHandler, ITransportProtocolHandler> createProtocolHandlerFunc)
    {
        _link = EnsureArg6.IsNotNull(linkToListen, null, nameof(linkToListen));
        EnsureArg6.IsNotNull(createProtocolHandlerFunc, null, nameof(createProtocolHandlerFunc));
        // Created before the loop starts, so ReceiveBytes is never called on an unset field.
        _transportProtocolHandler = createProtocolHandlerFunc.Invoke(this);
        EnsureArg6.IsNotNull(_transportProtocolHandler, null, nameof(_transportProtocolHandler));
        _listenerCTSource = new CancellationTokenSource();
        // Started last, once every field the loop uses is set.
        _linkListenerTask = Task.Run(ListenToLinkInputLoop);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (!_isDisposed)
        {
            if (disposing)
            {
                _listenerCTSource.Cancel();
                _listenerCTSource.Dispose();
            }
            _isDisposed = true;
        }
    }

    ~LinkListener() => Dispose(disposing: false);

    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }

    public async ValueTask DisposeAsync()
    {
        Dispose();
        GC.SuppressFinalize(this);
        // Exceptions from the loop other than cancellation are rethrown to the caller here.
        try
        {
            await _linkListenerTask.ConfigureAwait(false);
        }
        catch (OperationCanceledException)
        {
        }
    }

    private async Task ListenToLinkInputLoop()
    {
        var ct = _listenerCTSource.Token;
        var buffer = new byte[InputBufferSize];
        while (!ct.IsCancellationRequested)
        {
            // Polls with 10 ms gaps. A cancelled token ends the wait with an exception, which
            // DisposeAsync absorbs.
            if (await _link.WaitForDataAsync(10, ct))
            {
                var numBytes = await _link.ReadAsync(buffer, 0, buffer.Length, ct).ConfigureAwait(false);
                // The span points into the buffer that the next read overwrites, so the handler
                // must copy anything it keeps; a result of 0 or -1 from the link is ignored.
                if (numBytes > 0)
                    _transportProtocolHandler.ReceiveBytes(buffer.AsSpan().Slice(0, numBytes));
            }
        }
    }
}
