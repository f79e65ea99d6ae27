// Stands in for an FMB tracker's dump files as its dump capture reads them, through the file
// management command: the listing of the files under dump/ (a download asking for the directory),
// and a file sent as an acknowledgement of its chunk count, size and CRC-16 and its numbered
// chunks; an advanced command sends a chunk again (0x02 and its number) or closes a download (no
// answer).
using System.Text;
using Configurator.Base.Communication;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Base.Converters;
using Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;
using Configurator.Shared.Helpers.Enums.FileManagement;

namespace Tracker;

public partial class TrackerState
{
    /// <summary>
    /// The folder of the dump files a crash leaves.
    /// </summary>
    public const string DumpFolder = "dump/";

    /// <summary>
    /// The chunks of the file last sent, for sending one again.
    /// </summary>
    public List<byte[]> SentChunks { get; } = new();
}

public partial class FmbTracker
{
    private const int ChunkLength = 512;

    /// <summary>
    /// The count of listing replies that follow, then one naming every dump file.
    /// </summary>
    private IEnumerable<(ResponseId, byte[])> DumpList()
    {
        var paths = State.Files.Keys.Where(path => path.StartsWith(TrackerState.DumpFolder))
            .Select(path => Field((short)FileManagementRequestParameter.RequestingPath, Encoding.ASCII.GetBytes(path)));
        return [(ResponseId.SendFileManagement, [1]), FileReply(FileManagementCommand.ListDirectory, ReturnCode.Success, [.. paths])];
    }

    private IEnumerable<(ResponseId, byte[])> Download(byte[] bytes)
    {
        State.SentChunks.Clear();
        State.SentChunks.AddRange(bytes.Chunk(ChunkLength));
        var ack = FileReply(FileManagementCommand.DownloadFile, ReturnCode.Success,
            Field(4, EndianBitConverter.Big.GetBytes((uint)State.SentChunks.Count)),
            Field((short)DataType.DownloadFileSize, EndianBitConverter.Big.GetBytes((ushort)bytes.Length)),
            Field((short)DataType.DownloadCRC16, EndianBitConverter.Big.GetBytes(Crc16.ComputeChecksum(bytes))),
            Field((short)DataType.DataTransferProtocolId, EndianBitConverter.Big.GetBytes(1u)));
        return [ack, .. State.SentChunks.Select((_, index) => Chunk(index + 1))];
    }

    [Answers(CommandId.Advanced)]
    private IEnumerable<(ResponseId, byte[])> Advanced(byte[] payload)
    {
        if (payload is [0x02, _, _, _, _] && EndianBitConverter.Big.ToInt32(payload, 1) is var number && number >= 1 && number <= State.SentChunks.Count)
            return [Chunk(number)];
        return [];
    }

    private (ResponseId, byte[]) Chunk(int number) => (ResponseId.DataSend, [.. EndianBitConverter.Big.GetBytes((uint)number), .. State.SentChunks[number - 1]]);
}
