using Communication.Base.Payload;
using Communication.Base.Protocol;
using Configurator.FtCommon;
using Configurator.Logging.Base;
using Configurator.Shared.Asynchronous;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Models;
using Configurator.Shared.Models.Enums;
using Google.Protobuf;
using Jalterex.Tms.ProtoMessages;
using Xunit;

namespace Configurator.Tests.ConfiguratorFtCommon;

public sealed class FtConnectionContextTests : IDisposable
{
    /// <summary>
    /// 750 bytes are acked at 300, 600 and at 750, the file's end, which is not a multiple of 300.
    /// </summary>
    private const int AckEvery = 300;
    /// <summary>
    /// i * 7 wraps modulo 256, so chunks sent to the wrong offset do not compare equal.
    /// </summary>
    private readonly byte[] _file = Enumerable.Range(0, 750).Select(i => (byte)(i * 7)).ToArray();
    private readonly List<byte> _stored = new();
    private readonly List<byte> _answer = new();
    private readonly TmsTransportProtocolHandler _parser;
    private readonly FtConnectionContext _context;
    private ulong _uploadSize;
    private int _lose = -1;

    public FtConnectionContextTests()
    {
        var received = new EventBasedPayloadHandler();
        received.OnPayloadReceived += (_, e) => Answer((TMSChannel)e.Channel, e.PayloadBytes);
        _parser = new TmsTransportProtocolHandler(received);
        _context = new FtConnectionContext(new LoopbackLink(Tracker), new AsyncSemaphoreGuard(new DummyLoggerFactory()), new NoTerminal(), 2000);
        _context.Start();
    }

    public void Dispose() => _context.Stop();

    private byte[] Tracker(byte[] bytes)
    {
        // Each write is answered only with what parsing that write produced.
        _answer.Clear();
        _parser.ReceiveBytes(bytes);
        return _answer.ToArray();
    }

    private void Send(TMSChannel channel, IMessage message) =>
        _answer.AddRange(TmsTransportProtocolHandler.CreateTmsPacket((byte)channel, 0, TmsBits.NoBit, message.ToByteArray()));

    /// <summary>
    /// The tracker's side of both transfers: it acks every 300 bytes it stores, and sends its file
    /// in 100-byte chunks up to each ack it is owed.
    /// </summary>
    private void Answer(TMSChannel channel, byte[] payload)
    {
        var terms = new FileTransferParameters { ChunkSize = 100, BytesAck = AckEvery };
        if (channel == TMSChannel.Proto)
        {
            var request = RootRequest.Parser.ParseFrom(payload);
            // A download request has no FileUpload, so the size from the last upload is kept.
            _uploadSize = request.FileUpload?.FileInfo.FileSize ?? _uploadSize;
            Send(channel, request.FileUpload != null
                ? new RootResponse { RequestId = request.RequestId, FileUpload = new FileUploadResponse { TransferParams = terms } }
                : new RootResponse { RequestId = request.RequestId, FileDownload = new FileDownloadResponse { FileInfo = new FileParameters { FileSize = (ulong)_file.Length }, TransferParams = terms } });
            // After an upload reply, starting at _file.Length sends nothing, because the loop
            // bound is Math.Min(750 + 300, 750). A download starts its chunks from 0.
            SendChunksFrom(request.FileUpload != null ? _file.Length : 0);
            return;
        }

        var data = FileChannelData.Parser.ParseFrom(payload);
        if (data.File != null)
        {
            // Takes chunks in order only, loses the one at _lose once, and at each ack point asks
            // for a resend from the first byte it lacks.
            var offset = (int)data.File.PayloadOffset;
            _stored.AddRange(offset == _stored.Count && offset != _lose ? data.File.Payload : ByteString.Empty);
            _lose = offset == _lose ? -1 : _lose;
            var end = offset + data.File.Payload.Length;
            // With the losing chunk at 100, the chunk at 200 is also dropped for coming out of
            // order. At 300 the store holds 100 bytes, so the ack is Resend with AckBytes 100, and
            // the sender goes back to 100.
            if (end % AckEvery == 0 || (ulong)end == _uploadSize)
            {
                var status = _stored.Count < end ? FileStatus.Resend : FileStatus.Ok;
                Send(channel, new FileChannelData { Ack = new FileDataAck { AckBytes = (ulong)_stored.Count, Status = status } });
            }
        }
        // An ack from the program in a download asks for the next window from AckBytes. An upload
        // chunk sends nothing.
        SendChunksFrom(data.Ack != null ? (int)data.Ack.AckBytes : _file.Length);
    }

    private void SendChunksFrom(int offset)
    {
        // At most one ack window per call: from 600 that is the chunk at 600 and the last 50 bytes
        // at 700.
        for (var o = offset; o < Math.Min(offset + AckEvery, _file.Length); o += 100)
        {
            var chunk = new FileChunk { PayloadOffset = (ulong)o, Payload = ByteString.CopyFrom(_file, o, Math.Min(100, _file.Length - o)) };
            Send(TMSChannel.FileTransfer, new FileChannelData { File = chunk });
        }
    }

    [Fact]
    public async Task A_file_is_uploaded_in_chunks_the_device_acknowledges()
    {
        var result = await _context.UploadFileAsync(FileType.LogFile, "/log/trip.log", _file, CancellationToken.None);

        Assert.True(result.IsSuccess, result.Error);
        Assert.Equal(_file, _stored);
    }

    [Fact]
    public async Task A_chunk_the_device_lost_is_sent_again_from_where_its_resend_ack_points()
    {
        _lose = 100;

        var result = await _context.UploadFileAsync(FileType.LogFile, "/log/trip.log", _file, CancellationToken.None);

        Assert.True(result.IsSuccess, result.Error);
        Assert.Equal(_file, _stored);
    }

    [Fact]
    public async Task A_file_is_downloaded_in_chunks_acknowledged_as_agreed()
    {
        var result = await _context.DownloadFileByPathAsync("/log/trip.log", CancellationToken.None);

        Assert.True(result.IsSuccess, result.Error);
        Assert.Equal(_file, result.Value);
    }

    /// <summary>
    /// Terminal events are dropped, since these tests read no terminal output.
    /// </summary>
    private sealed class NoTerminal : ITerminalHubPublisher
    {
        public Task SendPortAvailabilityEventAsync(string portName, PortAvailabilityEventType eventType) => Task.CompletedTask;
        public Task SendPortMessagesForGroupAsync(string portName, IEnumerable<TerminalMessage> messages) => Task.CompletedTask;
        public Task SendPortMessagesEventAsync(IEnumerable<TerminalMessage> messages) => Task.CompletedTask;
    }
}
