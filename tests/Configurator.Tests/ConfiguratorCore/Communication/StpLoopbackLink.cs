using Communication.Base.Interfaces;
using Configurator.Base.Communication;
using Configurator.Base.Communication.Commands;
using Configurator.Base.Functional;
using Configurator.Base.Converters;
using Configurator.Shared.Web;

namespace Configurator.Tests.ConfiguratorCore.Communication;

/// <summary>
/// The STP link over LoopbackLink: closed until opened, reads text up to an expected end (or until
/// the device goes quiet) and reads STP frames by their length field.
/// </summary>
internal sealed class StpLoopbackLink(Func<byte[], byte[]> device) : IStpLink
{
    /// <summary>
    /// How long a read waits for a byte before the device counts as quiet.
    /// </summary>
    private const int QuietMs = 200;
    private readonly LoopbackLink _link = new(device);

    public string Address { get; private set; }
    public bool LinkCreated => Connected;
    public bool Connected { get; private set; }
    public LinkType LinkType => LinkType.COM;

    /// <summary>
    /// Opening only marks the link open; the loopback needs no setup.
    /// </summary>
    public Task<Result> OpenAsync(string address, CancellationToken ct)
    {
        (Address, Connected) = (address, true);
        return Task.FromResult(Result.Ok());
    }

    public Task<Result> TryReopenAsync(CancellationToken ct) => OpenAsync(Address, ct);

    public void Close() => Connected = false;

    public async Task<Maybe<Response>> ReadToExpectedEndAsync(byte[] expectedEnd, CancellationToken ct)
    {
        var read = new List<byte>();
        var one = new byte[1];
        // Runs until the last bytes read equal expectedEnd. With a null or empty expectedEnd it
        // stops at the first quiet period instead.
        while (expectedEnd is not { Length: > 0 } || !read.AsEnumerable().Reverse().Take(expectedEnd.Length).Reverse().SequenceEqual(expectedEnd))
        {
            if (await _link.ReadAsync(one, 0, 1, QuietMs, ct) == 0)
            {
                // A quiet period ends the read only when no end is expected; otherwise it keeps
                // waiting for the end.
                if (expectedEnd is not { Length: > 0 })
                {
                    break;
                }
                continue;
            }
            read.Add(one[0]);
        }
        return new Response(read.ToArray());
    }

    /// <summary>
    /// protocolId and commandId are not checked; the frame is taken as it comes.
    /// </summary>
    public async Task<Maybe<Response>> ReadAsync(byte[] protocolId, byte[] commandId, CancellationToken ct)
    {
        // The header is 12 bytes, and its bytes 10 and 11 hold the big-endian body length.
        var header = await ReadExactly(12, ct);
        // Two bytes more than the length field are read, e.g. a length of 5 reads 7 bytes.
        var body = await ReadExactly(EndianBitConverter.Big.ToUInt16(header, 10) + 2, ct);
        return new Response([.. header, .. body]);
    }

    private async Task<byte[]> ReadExactly(int count, CancellationToken ct)
    {
        var bytes = new byte[count];
        for (var read = 0; read < count;)
        {
            // ReadAsync may return fewer bytes than asked for, so the loop runs until all count
            // bytes have arrived.
            read += await _link.ReadAsync(bytes, read, count - read, ct);
        }
        return bytes;
    }

    public async Task<Result> FmbWriteAsync(ICommand command, CancellationToken ct) =>
        await WriteAsync(command.Bytes, ct) ? Result.Ok() : Result.Fail("not written");

    public Task<bool> FmbWriteAsync(byte[] array, int offset, int count, CancellationToken ct) => _link.FmbWriteAsync(array, offset, count, ct);
    public Task<bool> WriteAsync(ReadOnlyMemory<byte> bytes, CancellationToken ct) => _link.WriteAsync(bytes, ct);
    public Task<int> ReadAsync(byte[] array, int offset, int count, CancellationToken ct) => _link.ReadAsync(array, offset, count, ct);
    public Task<int> ReadAsync(byte[] array, int offset, int count, int timeoutMs, CancellationToken ct) => _link.ReadAsync(array, offset, count, timeoutMs, ct);
    public Task<bool> WaitForDataAsync(int delayBetweenChecksMs, CancellationToken ct) => _link.WaitForDataAsync(delayBetweenChecksMs, ct);
    public Task<bool> WaitForArrivalAsync(CancellationToken ct) => _link.WaitForArrivalAsync(ct);
    public Task<bool> WaitForArrivalAsync(int delayBeforeCheckMs, CancellationToken ct) => _link.WaitForArrivalAsync(delayBeforeCheckMs, ct);
}
