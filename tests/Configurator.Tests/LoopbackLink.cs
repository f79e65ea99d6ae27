using System.Collections.Concurrent;
using Communication.Base.Interfaces;
using Configurator.Base.Communication;
using Configurator.Base.Functional;
using Configurator.Shared.Web;

namespace Configurator.Tests;

/// <summary>
/// A link whose far end is a function: every write is handed to it, and the bytes it returns are
/// what the link reads next.
/// </summary>
internal sealed class LoopbackLink(Func<byte[], byte[]> device) : ILink
{
    /// <summary>
    /// Bytes the device function returned that no read has taken yet.
    /// </summary>
    private readonly ConcurrentQueue<byte> _incoming = new();

    public string Address => "loopback";
    public bool LinkCreated => true;
    public bool Connected { get; private set; } = true;
    public LinkType LinkType => LinkType.COM;

    public Task<Result> TryReopenAsync(CancellationToken ct) => OpenAsync(Address, ct);

    public Task<Result> OpenAsync(string address, CancellationToken ct)
    {
        Connected = true;
        return Task.FromResult(Result.Ok());
    }

    public void Close() => Connected = false;

    public Task<int> ReadAsync(byte[] array, int offset, int count, CancellationToken ct) => ReadAsync(array, offset, count, Timeout.Infinite, ct);

    /// <summary>
    /// Gives 0 when nothing came within the timeout.
    /// </summary>
    public async Task<int> ReadAsync(byte[] array, int offset, int count, int timeoutMs, CancellationToken ct)
    {
        // Linked so that both the caller's token and the timeout end the wait.
        using var timeout = CancellationTokenSource.CreateLinkedTokenSource(ct);
        // Timeout.Infinite (-1) never fires, so the plain overload waits only on the caller's
        // token.
        timeout.CancelAfter(timeoutMs);
        await WaitForDataAsync(5, timeout.Token);
        // Only the caller's cancellation throws; a timeout alone returns whatever is queued,
        // possibly 0.
        ct.ThrowIfCancellationRequested();
        var read = 0;
        // At most count bytes are taken; the rest stay queued for the next read.
        while (read < count && _incoming.TryDequeue(out var b))
        {
            array[offset + read++] = b;
        }
        return read;
    }

    public Task<Maybe<Response>> ReadToExpectedEndAsync(byte[] expectedEnd, CancellationToken ct) => throw new NotSupportedException();

    public Task<bool> FmbWriteAsync(byte[] array, int offset, int count, CancellationToken ct) => WriteAsync(array.AsMemory(offset, count), ct);

    public Task<bool> WriteAsync(ReadOnlyMemory<byte> bytes, CancellationToken ct)
    {
        // The reply is queued before the write returns, so it is readable at once.
        foreach (var b in device(bytes.ToArray()))
        {
            _incoming.Enqueue(b);
        }
        return Task.FromResult(true);
    }

    public Task<bool> WaitForArrivalAsync(CancellationToken ct) => Task.FromResult(true);

    public Task<bool> WaitForArrivalAsync(int delayBeforeCheckMs, CancellationToken ct) => Task.FromResult(true);

    public async Task<bool> WaitForDataAsync(int delayBetweenChecksMs, CancellationToken ct)
    {
        while (_incoming.IsEmpty && !ct.IsCancellationRequested)
        {
            // The delay is not cancellable, so cancellation ends the loop at its next check
            // instead of throwing here.
            await Task.Delay(delayBetweenChecksMs, CancellationToken.None);
        }
        return !_incoming.IsEmpty;
    }
}
