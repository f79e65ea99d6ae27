using System.Buffers;
using System.IO.Pipelines;
using Communication.Base.Interfaces;
using Configurator.Base.Communication;
using Configurator.Base.Functional;
using Configurator.Shared.Web;

namespace Configurator.Tests.CommunicationWrapper;

/// <summary>
/// Test link over a loopback pair of pipes: the test writes the device's bytes with Feed and reads
/// what the link sent from Sent.
/// </summary>
public sealed class PipeLink : ILink
{
    private readonly Pipe _fromDevice = new();
    private readonly Pipe _toDevice = new();

    public PipeReader Sent => _toDevice.Reader;

    /// <summary>
    /// Writes the bytes and flushes them, which wakes any pending ReadAsync or WaitForDataAsync.
    /// </summary>
    public async Task Feed(params byte[] bytes) => await _fromDevice.Writer.WriteAsync(bytes);

    /// <summary>
    /// Waits until at least one fed byte is present. It copies at most count bytes and leaves the
    /// rest in the pipe for the next read.
    /// </summary>
    public async Task<int> ReadAsync(byte[] array, int offset, int count, CancellationToken ct)
    {
        var buffer = (await _fromDevice.Reader.ReadAsync(ct)).Buffer;
        var read = (int)Math.Min(count, buffer.Length);
        buffer.Slice(0, read).CopyTo(array.AsSpan(offset));
        // Consumes exactly what was copied. Since examined equals consumed, the next ReadAsync
        // returns any leftover bytes at once.
        _fromDevice.Reader.AdvanceTo(buffer.GetPosition(read));
        return read;
    }

    /// <summary>
    /// timeoutMs is ignored. Only ct ends the wait.
    /// </summary>
    public Task<int> ReadAsync(byte[] array, int offset, int count, int timeoutMs, CancellationToken ct) => ReadAsync(array, offset, count, ct);

    /// <summary>
    /// Always reports success. The bytes go to Sent, where the test reads them.
    /// </summary>
    public async Task<bool> FmbWriteAsync(byte[] array, int offset, int count, CancellationToken ct)
    {
        await _toDevice.Writer.WriteAsync(array.AsMemory(offset, count), ct);
        return true;
    }

    public Task<bool> WriteAsync(ReadOnlyMemory<byte> bytes, CancellationToken ct) => FmbWriteAsync(bytes.ToArray(), 0, bytes.Length, ct);

    public async Task<bool> WaitForDataAsync(int delayBetweenChecksMs, CancellationToken ct)
    {
        try
        {
            var result = await _fromDevice.Reader.ReadAsync(ct);
            // Advancing to Start consumes nothing, so the data stays for the next ReadAsync. The
            // reader also has to be advanced before it can be read again.
            _fromDevice.Reader.AdvanceTo(result.Buffer.Start);
            return true;
        }
        catch (OperationCanceledException)
        {
            // Cancellation gives false instead of an exception.
            return false;
        }
    }

    /// <summary>
    /// Fixed values: the link always reports itself as a connected COM link.
    /// </summary>
    public string Address => "loopback";
    public bool LinkCreated => true;
    public bool Connected => true;
    public LinkType LinkType => LinkType.COM;
    /// <summary>
    /// Any path that reaches these members fails with NotSupportedException.
    /// </summary>
    public Task<bool> WaitForArrivalAsync(CancellationToken ct) => throw new NotSupportedException();
    public Task<bool> WaitForArrivalAsync(int delayBeforeCheckMs, CancellationToken ct) => throw new NotSupportedException();
    public Task<Result> TryReopenAsync(CancellationToken ct) => throw new NotSupportedException();
    public Task<Result> OpenAsync(string address, CancellationToken ct) => throw new NotSupportedException();
    public void Close() => throw new NotSupportedException();
    public Task<Maybe<Response>> ReadToExpectedEndAsync(byte[] expectedEnd, CancellationToken ct) => throw new NotSupportedException();
}
