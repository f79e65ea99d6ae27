// Stands in for an FMB tracker's files as its dump capture reads them: the file management
// command (its sub-command byte, then fields of 2-byte id, 1-byte length and value) lists the dump
// files, tells a file's time and size, and sends a file as an acknowledgement and numbered chunks;
// an advanced command sends a chunk again (0x02 and its number) or closes a download (no answer).
using System.Text;
using Configurator.Base.Communication;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Base.Converters;

namespace Tracker;

public partial class TrackerState
{
    /// <summary>
    /// The tracker's files by full path, with the time each was written.
    /// </summary>
    public SortedDictionary<string, (DateTimeOffset Time, byte[] Bytes)> Files { get; } = new();

    /// <summary>
    /// The chunks of the file last sent, for sending one again.
    /// </summary>
    public List<byte[]> SentChunks { get; } = new();
}

public partial class FmbTracker
{
    private const string DumpFolder = "/dump/";
    private const int ChunkLength = 512;
    private const byte ListFiles = 8, FullPath = 1;
    private const byte DownloadAnswer = 2, ListAnswer = 3, FileInfoAnswer = 4, Success = 0, FileWasNotFound = 5;

    /// <summary>
    /// Two dumps of the tracker's last restarts: a head naming the tracker and the time, then the
    /// memory's bytes.
    /// </summary>
    private static void AddDumpFiles(TrackerState state)
    {
        var now = DateTimeOffset.UtcNow;
        foreach (var (name, hoursAgo) in new[] { ("crash_1.bin", 26), ("crash_2.bin", 3) })
        {
            var time = now.AddHours(-hoursAgo);
            var head = Encoding.ASCII.GetBytes($"DUMP {state[2]} {state[3]} {time:O}\n");
            state.Files[DumpFolder + name] = (time, [.. head, .. Enumerable.Range(0, 1500 * hoursAgo % 3000 + 700).Select(i => (byte)(i * 7 + hoursAgo))]);
        }
    }

    [Answers(CommandId.SendFileManagement)]
    private IEnumerable<(ResponseId, byte[])> FileManagement(byte[] payload)
    {
        var fields = new Dictionary<short, byte[]>();
        for (var position = 1; position + 3 <= payload.Length; position += 3 + payload[position + 2])
            fields[EndianBitConverter.Big.ToInt16(payload, position)] = payload[(position + 3)..(position + 3 + payload[position + 2])];
        var path = fields.TryGetValue(FullPath, out var pathBytes) ? Encoding.ASCII.GetString(pathBytes) : null;
        var found = path != null && State.Files.ContainsKey(path);

        if (payload[0] == DownloadAnswer && fields.ContainsKey(ListFiles))
        {
            var paths = State.Files.Keys.Where(file => file.StartsWith(DumpFolder)).SelectMany(file => Field(FullPath, Encoding.ASCII.GetBytes(file)));
            return [(ResponseId.SendFileManagement, [1]), (ResponseId.SendFileManagementAck, [.. Head(ListAnswer, Success), .. paths])];
        }
        if (payload[0] == FileInfoAnswer)
        {
            return [(ResponseId.SendFileManagementAck, found
                ? [.. Head(FileInfoAnswer, Success), .. Field(7, EndianBitConverter.Big.GetBytes((int)State.Files[path].Time.ToUnixTimeSeconds())), .. Field(12, EndianBitConverter.Big.GetBytes(State.Files[path].Bytes.Length))]
                : Head(FileInfoAnswer, FileWasNotFound))];
        }
        if (payload[0] == DownloadAnswer && found)
        {
            var bytes = State.Files[path].Bytes;
            State.SentChunks.Clear();
            State.SentChunks.AddRange(bytes.Chunk(ChunkLength));
            byte[] ack =
            [
                .. Head(DownloadAnswer, Success),
                .. Field(4, EndianBitConverter.Big.GetBytes((uint)State.SentChunks.Count)),
                .. Field(12, EndianBitConverter.Big.GetBytes((ushort)bytes.Length)),
                .. Field(13, EndianBitConverter.Big.GetBytes(Crc16.ComputeChecksum(bytes))),
                .. Field(14, EndianBitConverter.Big.GetBytes(1u)),
            ];
            return [(ResponseId.SendFileManagementAck, ack), .. State.SentChunks.Select((_, index) => Chunk(index + 1))];
        }
        return [(ResponseId.SendFileManagementAck, Head(payload[0], FileWasNotFound))];
    }

    /// <summary>
    /// A chunk sent again on request; the close of a download has no answer.
    /// </summary>
    [Answers(CommandId.Advanced)]
    private IEnumerable<(ResponseId, byte[])> Advanced(byte[] payload)
    {
        if (payload is [0x02, _, _, _, _] && EndianBitConverter.Big.ToInt32(payload, 1) is var number && number >= 1 && number <= State.SentChunks.Count)
            return [Chunk(number)];
        return [];
    }

    private (ResponseId, byte[]) Chunk(int number) => (ResponseId.DataSend, [.. EndianBitConverter.Big.GetBytes((uint)number), .. State.SentChunks[number - 1]]);

    /// <summary>
    /// The head of every file management reply: the answer type (the sub-command answered) and the
    /// return code.
    /// </summary>
    private static byte[] Head(byte answerType, byte returnCode) => [.. Field(1, [answerType]), .. Field(2, [returnCode])];

    private static byte[] Field(short id, byte[] value) => [.. EndianBitConverter.Big.GetBytes(id), (byte)value.Length, .. value];
}
