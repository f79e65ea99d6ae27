using System.Buffers.Binary;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using Communication.Base.Interfaces;
using Communication.Base.Protocol;
using Configurator.Base.Utils;

namespace Communication.Debug;

/// <summary>
/// Debug output is text lines mixed with binary packets: 0x05 0x5D, message id (UInt32), total
/// packet length (UInt16, these 8 bytes included), then UInt32 arguments, all little-endian.
/// Message id 0 is the build header: build version at bytes 64..111 and build time at 112..159,
/// NUL-padded UTF-8, as a debug log dump begins; a bare id 0 packet asks the device for it.
/// </summary>
internal sealed class DebugPortListener : IDebugPortListener
{
    private const byte Sync0 = 0x05;
    private const byte Sync1 = 0x5D;
    private const int PacketHeaderLength = 8;
    private const int BuildHeaderLength = 160;
    private const int BuildFieldLength = 48;
    private const int HeaderReplyTimeoutMs = 2000;
    /// <summary>
    /// Length 8 means the request is a header with no arguments.
    /// </summary>
    private static readonly byte[] HeaderRequest = [Sync0, Sync1, 0, 0, 0, 0, PacketHeaderLength, 0];

    private readonly IMessageTableLocator _messageTableLocator;
    private readonly DebugPortListenerOptions _options;
    private readonly List<byte> _buffer = new();
    private readonly StringBuilder _textLine = new();
    private IMessageTable? _messageTable;
    private MessageTableInfo? _receivedTableInfo;

    public DebugPortListener(IMessageTableLocator messageTableLocator, DebugPortListenerOptions options)
    {
        _messageTableLocator = messageTableLocator ?? throw new ArgumentNullException(nameof(messageTableLocator));
        _options = options ?? new DebugPortListenerOptions();
    }

    public event IEventBasedProtocolHandler<DebugPacket>.OnPacketReceivedHandler OnPacketReceived;

    /// <summary>
    /// Without a header reply within 2 s no table is resolved, and packets stay undecoded.
    /// </summary>
    public async Task InitAfterConnectedToPortAsync(ILink link, CancellationToken ct)
    {
        // Stale bytes and any half-read line are dropped, and the old build header is forgotten so
        // the loop below waits for a fresh reply.
        Reset();
        _receivedTableInfo = null;
        // If the request cannot be written, no reply is awaited and the current table is kept.
        if (!await link.WriteAsync(HeaderRequest, ct))
        {
            return;
        }

        // The linked source ends the wait after 2 s. The catch below swallows only that timeout,
        // not the caller's cancellation.
        using var cts = CancellationTokenSource.CreateLinkedTokenSource(ct);
        cts.CancelAfter(HeaderReplyTimeoutMs);
        var buffer = new byte[1024];
        try
        {
            while (_receivedTableInfo == null && !cts.IsCancellationRequested)
            {
                // Bytes that arrive before the header reply go through normal parsing, so text and
                // packets received meanwhile are still published.
                var read = await link.ReadAsync(buffer, 0, buffer.Length, HeaderReplyTimeoutMs, cts.Token);
                // A negative count ends the wait. A zero count just loops again.
                if (read < 0)
                {
                    break;
                }

                ReceiveBytes(buffer.AsSpan(0, read));
            }
        }
        catch (OperationCanceledException) when (!ct.IsCancellationRequested)
        {
        }

        // Cancellation by the caller surfaces here even when the loop ended by a break.
        ct.ThrowIfCancellationRequested();
        if (_receivedTableInfo is { } tableInfo)
        {
            await ResolveMessageTableAsync(tableInfo);
        }
    }

    public async Task ResolveMessageTableAsync(MessageTableInfo tableInfo)
    {
        // Once started, resolution is not cancelled by the caller's token.
        _messageTable = await _messageTableLocator.LocateAsync(tableInfo, CancellationToken.None);
    }

    public void Reset()
    {
        _buffer.Clear();
        _textLine.Clear();
    }

    public void ReceiveBytes(ReadOnlySpan<byte> chunk)
    {
        _buffer.AddRange(chunk);
        // The span points into the list's storage. The list is not changed until the scan ends,
        // and then only by the RemoveRange below.
        var bytes = CollectionsMarshal.AsSpan(_buffer);
        var consumed = 0;
        while (consumed < bytes.Length)
        {
            var rest = bytes.Slice(consumed);
            // A lone 0x05 at the end of the buffer is kept as a possible packet start until the
            // next byte shows whether it is one.
            if (rest[0] == Sync0 && (rest.Length < 2 || rest[1] == Sync1))
            {
                // A packet not yet whole waits for more bytes.
                if (rest.Length < PacketHeaderLength)
                {
                    break;
                }

                var length = BinaryPrimitives.ReadUInt16LittleEndian(rest.Slice(6));
                // A length below 8 cannot be a packet, so the 0x05 is treated as text and scanning
                // resumes at the next byte.
                if (length >= PacketHeaderLength)
                {
                    // A buffered partial packet holds back all later bytes until it is whole.
                    if (rest.Length < length)
                    {
                        break;
                    }

                    OnBinaryPacket(rest.Slice(0, length));
                    consumed += length;
                    continue;
                }
            }

            OnTextByte(rest[0]);
            consumed++;
        }

        // Unconsumed bytes, meaning a partial packet, stay at the front for the next call.
        _buffer.RemoveRange(0, consumed);
    }

    private void OnTextByte(byte b)
    {
        // Each byte becomes one char in U+0000..U+00FF, so multi-byte UTF-8 text is not decoded.
        _textLine.Append((char)b);
        // A line is published with its '\n'. An unterminated line waits for more bytes.
        if (b == '\n')
        {
            Publish(_textLine.ToString());
            _textLine.Clear();
        }
    }

    private void OnBinaryPacket(ReadOnlySpan<byte> packet)
    {
        var messageId = BinaryPrimitives.ReadUInt32LittleEndian(packet.Slice(2));
        if (messageId == 0)
        {
            // A shorter id 0 packet, such as an 8-byte request, sets nothing.
            if (packet.Length >= BuildHeaderLength)
            {
                _receivedTableInfo = new MessageTableInfo(ReadBuildField(packet, 64), ReadBuildField(packet, 112), 0);
            }

            return;
        }

        var message = Format(messageId, packet.Slice(PacketHeaderLength));
        if (message == null && _options.ShowBinaryPacketDumpIfCantDecode)
        {
            message = LogFormatHelpers.ToHexString(packet.ToArray());
        }

        if (message != null)
        {
            Publish(message);
        }
    }

    private string? Format(uint messageId, ReadOnlySpan<byte> arguments)
    {
        if (_messageTable == null || !_messageTable.TryGetFormat(messageId, out var format))
        {
            return null;
        }

        // Trailing bytes short of a whole UInt32 are ignored. For example, 10 argument bytes give
        // 2 arguments.
        var args = new object[arguments.Length / sizeof(uint)];
        for (var i = 0; i < args.Length; i++)
        {
            args[i] = BinaryPrimitives.ReadUInt32LittleEndian(arguments.Slice(i * sizeof(uint)));
        }

        try
        {
            // A placeholder index beyond the argument count throws FormatException, which yields
            // null and may lead to a hex dump.
            return string.Format(CultureInfo.InvariantCulture, format, args);
        }
        catch (FormatException)
        {
            return null;
        }
    }

    private static string ReadBuildField(ReadOnlySpan<byte> header, int offset)
    {
        // Invalid UTF-8 becomes U+FFFD, and the NUL padding is cut off.
        return Encoding.UTF8.GetString(header.Slice(offset, BuildFieldLength)).TrimEnd('\0');
    }

    private void Publish(string message)
    {
        OnPacketReceived?.Invoke(this, new DebugPacket(message));
    }
}
