// Stands in for an FMB tracker's files: the file management command of 015 (a command byte, then
// parameters of a 2-byte id, a length byte and the value) to ask a file's info, delete it or
// announce an upload, and the numbered data packets of the upload. Every reply starts with the
// answer type (the command answered) and the return code, as 015's parsers read them.
using System.Text;
using Configurator.Base.Communication;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Base.Converters;
using Configurator.Shared.Communication.Models.FileManagement;
using Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;
using Configurator.Shared.Helpers.Enums.FileManagement;

namespace Tracker;

public partial class TrackerState
{
    /// <summary>
    /// The folder of the SD card, which a format empties.
    /// </summary>
    public const string SdCardFolder = "sd/";

    /// <summary>
    /// The tracker's files by path, each with the Unix time it was written.
    /// </summary>
    public SortedDictionary<string, (int Time, byte[] Bytes)> Files { get; } = new();
}

public partial class FmbTracker
{
    private (string Path, int Size, ushort Crc, SortedDictionary<int, byte[]> Packets, int Expected)? _upload;

    [Answers(CommandId.SendFileManagement)]
    private IEnumerable<(ResponseId, byte[])> FileManagement(byte[] payload)
    {
        var parameters = new Dictionary<FileManagementRequestParameter, byte[]>();
        for (var position = 1; position + 3 <= payload.Length; position += 3 + payload[position + 2])
            parameters[(FileManagementRequestParameter)EndianBitConverter.Big.ToInt16(payload, position)] = payload[(position + 3)..(position + 3 + payload[position + 2])];
        var command = (FileManagementCommand)payload[0];
        var path = Encoding.ASCII.GetString(parameters.GetValueOrDefault(FileManagementRequestParameter.RequestingPath, []));
        var found = State.Files.TryGetValue(path, out var file);
        return command switch
        {
            FileManagementCommand.FileInfo when found => [FileReply(command, ReturnCode.Success, Field(7, EndianBitConverter.Big.GetBytes(file.Time)), Field(12, EndianBitConverter.Big.GetBytes(file.Bytes.Length)))],
            FileManagementCommand.FileInfo => [FileReply(command, ReturnCode.RecordNotFound)],
            FileManagementCommand.RemoveFile => [FileReply(command, State.Files.Remove(path) ? ReturnCode.Success : ReturnCode.FileWasNotFound)],
            FileManagementCommand.UploadFile when found => [FileReply(command, ReturnCode.FileAlreadyExists)],
            FileManagementCommand.UploadFile => [FileReply(command, StartUpload(path, parameters), Field((short)DataType.WithoutAckFramesCount, [0]))],
            FileManagementCommand.DownloadFile when parameters.ContainsKey(FileManagementRequestParameter.GetDirParamters) => DumpList(),
            FileManagementCommand.DownloadFile when parameters.TryGetValue(FileManagementRequestParameter.Download, out var slot) => [CertificateSlot(slot[0])],
            FileManagementCommand.DownloadFile when found => Download(file.Bytes),
            FileManagementCommand.DownloadFile => [MissingDownload()],
            _ => [FileReply(command, ReturnCode.WrongParametersWerePassedToRequest)],
        };
    }

    private ReturnCode StartUpload(string path, Dictionary<FileManagementRequestParameter, byte[]> parameters)
    {
        if (path.Length == 0 || !parameters.TryGetValue(FileManagementRequestParameter.FileSize, out var size)
            || !parameters.TryGetValue(FileManagementRequestParameter.NumberOfExpectedPackets, out var packets)
            || !parameters.TryGetValue(FileManagementRequestParameter.FileCrc, out var crc))
            return ReturnCode.WrongParametersWerePassedToRequest;
        _upload = (path, EndianBitConverter.Big.ToInt32(size, 0), EndianBitConverter.Big.ToUInt16(crc, 0), new(), EndianBitConverter.Big.ToInt32(packets, 0));
        return ReturnCode.Success;
    }

    /// <summary>
    /// A packet is its 4-byte number and its bytes. Only the last one is answered (the upload was
    /// told no packets go between answers): the file is kept when its size and CRC hold.
    /// </summary>
    [Answers(CommandId.WriteFileData)]
    private IEnumerable<(ResponseId, byte[])> WriteFileData(byte[] payload)
    {
        if (_upload is not { } upload)
            return [(ResponseId.WriteFileData, [(byte)FileDataUploadingResult.DataError, 0, 0, 0, 0])];
        upload.Packets[EndianBitConverter.Big.ToInt32(payload, 0)] = payload[4..];
        if (upload.Packets.Count < upload.Expected)
            return [];

        _upload = null;
        var bytes = upload.Packets.Values.SelectMany(packet => packet).ToArray();
        if (bytes.Length != upload.Size || Crc16.ComputeChecksum(bytes) != upload.Crc)
            return [(ResponseId.WriteFileData, [(byte)FileDataUploadingResult.DataError, 0, 0, 0, 0])];
        State.Files[upload.Path] = ((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(), bytes);
        return [(ResponseId.WriteFileData, [(byte)FileDataUploadingResult.Finished, 0, 0, 0, 0])];
    }

    private static byte[] Field(short id, byte[] value) => [.. EndianBitConverter.Big.GetBytes(id), (byte)value.Length, .. value];

    private static (ResponseId, byte[]) FileReply(FileManagementCommand answered, ReturnCode code, params byte[][] fields) =>
        (ResponseId.SendFileManagementAck, [.. Field((short)DataType.DataTransferProtocolStatus, [(byte)answered]), .. Field((short)ParameterId.Status, [(byte)code]), .. fields.SelectMany(field => field)]);
}
