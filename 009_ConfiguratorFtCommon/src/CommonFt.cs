using System.Runtime.CompilerServices;
using Communication.Base.Protocol;
using Google.Protobuf;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.FtCommon;

/// <summary>
/// What every exchange with this tracker family shares: request ids, packet sequence numbers and
/// TMS framing.
/// </summary>
public static class CommonFt
{
    private static int _requestId;
    private static int _packetSequenceNr;

    public static uint GetNextRequestId() => (uint)Interlocked.Increment(ref _requestId);

    public static ushort GetNextPacketSequenceNr() => (ushort)Interlocked.Increment(ref _packetSequenceNr);

    /// <summary>
    /// A request frame on the given channel with the next sequence number.
    /// </summary>
    public static byte[] CreateTmsPacket(byte channel, byte[] payload) =>
        TmsTransportProtocolHandler.CreateTmsPacket(channel, GetNextPacketSequenceNr(), TmsBits.Req, payload);

    public static string FormatProtoMessage(IMessage message) => message.ToString();

    public static FileTransferParams FromNegotiation(FileDownloadResponse negotiation)
    {
        var fileSize = (int)negotiation.FileInfo.FileSize;
        var chunkSize = (int)negotiation.TransferParams.ChunkSize;
        return new FileTransferParams
        {
            FileSize = fileSize,
            ChunkSize = chunkSize,
            ChunksExpected = (fileSize + chunkSize - 1) / chunkSize,
            BytesBeforeNextAck = (int)negotiation.TransferParams.BytesAck
        };
    }

    public static string GetCurrentMemberName([CallerMemberName] string memberName = "") => memberName;
}
