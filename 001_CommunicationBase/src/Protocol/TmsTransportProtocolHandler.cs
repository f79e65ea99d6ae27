using System.Buffers.Binary;
using System.Runtime.InteropServices;
using Communication.Base.Payload;
using Configurator.Base.Communication;

namespace Communication.Base.Protocol;

/// <summary>
/// TMS frame: "TM", channel, TmsBits, sequence number and payload length (both little-endian
/// UInt16), the payload, then the CRC-16 of everything after "TM" (little-endian). Each frame with
/// a good CRC goes to the payload handler; bytes that start no good frame are skipped.
/// </summary>
public sealed class TmsTransportProtocolHandler : ITransportProtocolHandler
{
    private const int HeaderLength = 8;
    private const int CrcLength = 2;
    private const byte Magic0 = (byte)'T';
    private const byte Magic1 = (byte)'M';

    private readonly IPayloadHandler _payloadHandler;
    private readonly List<byte> _buffer = new();

    public TmsTransportProtocolHandler(IPayloadHandler payloadHandler)
    {
        _payloadHandler = payloadHandler ?? throw new ArgumentNullException(nameof(payloadHandler));
    }

    public static byte[] CreateTmsPacket(byte channel, ushort sequenceNr, TmsBits bits, byte[] payload)
    {
        var packet = new byte[HeaderLength + payload.Length + CrcLength];
        packet[0] = Magic0;
        packet[1] = Magic1;
        packet[2] = channel;
        packet[3] = (byte)bits;
        BinaryPrimitives.WriteUInt16LittleEndian(packet.AsSpan(4), sequenceNr);
        BinaryPrimitives.WriteUInt16LittleEndian(packet.AsSpan(6), checked((ushort)payload.Length));
        payload.CopyTo(packet, HeaderLength);
        var crc = Crc16.ComputeChecksum(packet.AsSpan(2, HeaderLength - 2 + payload.Length));
        BinaryPrimitives.WriteUInt16LittleEndian(packet.AsSpan(HeaderLength + payload.Length), crc);
        return packet;
    }

    public void Reset()
    {
        _buffer.Clear();
    }

    public void ReceiveBytes(ReadOnlySpan<byte> chunk)
    {
        _buffer.AddRange(chunk);
        while (TryTakeFrame(out var channel, out var payload))
        {
            // Awaited here so payloads reach the handler in the order they arrived.
            _payloadHandler.ReceivePayloadAsync(channel, payload, CancellationToken.None).GetAwaiter().GetResult();
        }
    }

    private bool TryTakeFrame(out byte channel, out byte[] payload)
    {
        channel = 0;
        payload = null;
        while (true)
        {
            var start = IndexOfMagic();
            _buffer.RemoveRange(0, start < 0 ? Math.Max(_buffer.Count - 1, 0) : start);
            if (start < 0 || _buffer.Count < HeaderLength)
            {
                return false;
            }

            var frame = CollectionsMarshal.AsSpan(_buffer);
            var payloadLength = BinaryPrimitives.ReadUInt16LittleEndian(frame.Slice(6));
            var frameLength = HeaderLength + payloadLength + CrcLength;
            if (frame.Length < frameLength)
            {
                return false;
            }

            var crc = BinaryPrimitives.ReadUInt16LittleEndian(frame.Slice(HeaderLength + payloadLength));
            if (crc != Crc16.ComputeChecksum(frame.Slice(2, HeaderLength - 2 + payloadLength)))
            {
                // A bad frame gives up only its first byte, so a frame starting inside it is found.
                _buffer.RemoveAt(0);
                continue;
            }

            channel = frame[2];
            payload = frame.Slice(HeaderLength, payloadLength).ToArray();
            _buffer.RemoveRange(0, frameLength);
            return true;
        }
    }

    private int IndexOfMagic()
    {
        for (var i = 0; i + 1 < _buffer.Count; i++)
        {
            if (_buffer[i] == Magic0 && _buffer[i + 1] == Magic1)
            {
                return i;
            }
        }

        return -1;
    }
}
