// Stands in for an FT tracker's log files as its dump capture reads them: the file list request
// names the files of a type, a download request is answered with the file's size and the transfer
// parameters, and the file then goes out as chunks on the file transfer channel, as many bytes as
// the program acknowledges at a time.
using Communication.Base.Protocol;
using Google.Protobuf;
using Jalterex.Tms.ProtoMessages;

namespace Tracker;

public partial class TrackerState
{
    /// <summary>
    /// The bytes of the file being sent, how many of them are sent and how many acknowledged.
    /// </summary>
    public (byte[] Bytes, int Sent, int Acked, FileTransferParameters Parameters)? Download { get; set; }
}

public partial class FtTracker
{
    private const string LogsFolder = "logs/";

    /// <summary>
    /// Two logs of the tracker's last restarts, as text lines of its time and uptime.
    /// </summary>
    private static void AddDumpFiles(TrackerState state)
    {
        var now = DateTimeOffset.UtcNow;
        foreach (var (name, lines) in new[] { ("boot_1.log", 300), ("boot_2.log", 120) })
            state.Files[LogsFolder + name] = ((int)now.ToUnixTimeSeconds(), System.Text.Encoding.ASCII.GetBytes(string.Concat(
                Enumerable.Range(0, lines).Select(line => $"{now.AddSeconds(line - lines):O} {state[2]} uptime {line} s\n"))));
    }

    [Answers(RootRequest.RequestOneofCase.FileList)]
    private IEnumerable<RootResponse> FileList(RootRequest request) =>
        [new RootResponse { FileList = new FileListByTypeResponse { Paths = { State.Files.Keys.Where(path => request.FileList.FileType != FileType.Logs || path.StartsWith(LogsFolder)) } } }];

    [Answers(RootRequest.RequestOneofCase.FileDownload)]
    private IEnumerable<RootResponse> FileDownload(RootRequest request)
    {
        if (!State.Files.TryGetValue(request.FileDownload.FilePath, out var file))
            return [new RootResponse { FileDownload = new FileDownloadResponse { Status = FileStatus.ErrNotFound } }];
        State.Download = (file.Bytes, 0, 0, request.FileDownload.TransferParams);
        return [new RootResponse { FileDownload = new FileDownloadResponse { Status = FileStatus.Ok, FileInfo = new FileParameters { FileSize = (ulong)file.Bytes.Length }, TransferParams = request.FileDownload.TransferParams } }];
    }

    /// <summary>
    /// Takes the program's acknowledgement of the bytes it has of the file being sent, when the
    /// message on the file transfer channel is one.
    /// </summary>
    private void TakeDownloadAck(byte[] payload)
    {
        if (FileChannelData.Parser.ParseFrom(payload).Ack is { } ack && State.Download is { } download)
            State.Download = download with { Acked = (int)ack.AckBytes };
    }

    /// <summary>
    /// The chunks the program may take before its next acknowledgement: the first right after the
    /// download is answered, the next once all sent are acknowledged, none once the file is sent.
    /// </summary>
    private byte[] FileChunks()
    {
        if (State.Download is not { } download || download.Acked != download.Sent || download.Sent >= download.Bytes.Length)
            return [];
        var chunkSize = (int)download.Parameters.ChunkSize;
        var window = download.Bytes.Skip(download.Sent).Take((int)download.Parameters.BytesAck).ToArray();
        State.Download = download with { Sent = download.Sent + window.Length };
        return window.Chunk(chunkSize).Select((chunk, index) => new FileChannelData
        {
            File = new FileChunk { PayloadOffset = (ulong)(download.Sent + index * chunkSize), Payload = ByteString.CopyFrom(chunk) },
        }).SelectMany(data => TmsTransportProtocolHandler.CreateTmsPacket((byte)TMSChannel.FileTransfer, 0, TmsBits.NoBit, data.ToByteArray())).ToArray();
    }
}
