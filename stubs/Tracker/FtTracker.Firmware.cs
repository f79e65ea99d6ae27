// Stands in for an FT tracker's firmware update: it takes the update query as text, then the
// image as a file upload of the firmware type (the upload request with the file's size and
// CRC-16, the chunks on the file channel, an ack each time the agreed count of bytes has come and
// at the end); a whole image whose CRC-16 holds is run on restart.
using Communication.Base.Protocol;
using Configurator.Base.Communication;
using Google.Protobuf;
using Jalterex.Tms.ProtoMessages;

namespace Tracker;

public partial class FtTracker
{
    /// <summary>
    /// 008's DeviceId.FT, the device id of the images this tracker takes.
    /// </summary>
    private const int FirmwareDeviceId = 10;
    private readonly List<byte> _upload = new();
    private FileUploadRequest _uploading;

    [Answers(":cfg_updquery")]
    private string UpdateQuery(string arguments) => $"<UPDQUERY>:{State.UpdateQuery(arguments, FirmwareDeviceId)}\r";

    /// <summary>
    /// A firmware image, or another file to a path that is free (FtTracker.Files), is taken in the
    /// chunk size and ack count the program offers.
    /// </summary>
    [Answers(RootRequest.RequestOneofCase.FileUpload)]
    private IEnumerable<RootResponse> FileUpload(RootRequest request)
    {
        var status = UploadStatus(request.FileUpload);
        _uploading = status == FileStatus.Ok ? request.FileUpload : null;
        _upload.Clear();
        return [new RootResponse { FileUpload = new FileUploadResponse { Status = status, TransferParams = request.FileUpload.TransferParams } }];
    }

    /// <summary>
    /// A chunk is taken only at the offset that follows what came; one elsewhere asks to resend
    /// from there.
    /// </summary>
    [Answers(TMSChannel.FileTransfer)]
    private byte[] FileChunk(byte[] payload)
    {
        TakeDownloadAck(payload);
        var chunk = FileChannelData.Parser.ParseFrom(payload).File;
        if (_uploading == null || chunk == null)
            return [];
        if (chunk.PayloadOffset != (ulong)_upload.Count)
            return FileAck(FileStatus.Resend);
        _upload.AddRange(chunk.Payload);
        var received = (ulong)_upload.Count;
        if (received < _uploading.FileInfo.FileSize)
            return received % _uploading.TransferParams.BytesAck == 0 ? FileAck(FileStatus.Ok) : [];
        if (Crc16.ComputeChecksum(_upload.ToArray()) != _uploading.FileInfo.FileCrc16)
            return FileAck(FileStatus.Crc);
        KeepUpload(_uploading);
        _uploading = null;
        return FileAck(FileStatus.Ok);
    }

    private byte[] FileAck(FileStatus status) => TmsTransportProtocolHandler.CreateTmsPacket((byte)TMSChannel.FileTransfer, 0, TmsBits.NoBit,
        new FileChannelData { Ack = new FileDataAck { Status = status, AckBytes = (ulong)_upload.Count } }.ToByteArray());
}
