using System;
using System.Text;
using Configurator.Base.Communication;
using Configurator.Shared.Communication;
using Configurator.Shared.Helpers.Enums.FileManagement;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Shared.Helpers;

/// <summary>
/// The upload request and how the file is cut into packets.
/// </summary>
public sealed record UploadNotificationParameters(FileManagement CommandParameters, int ExpectedDataPackets, int PayloadChunkSize);

public static class UploadFileUtils
{
    private const int DefaultChunkSize = 512;

    /// <summary>
    /// The upload request for file at path: path, size, packet count, chunk size and the file's
    /// CRC16. An empty file or a path longer than a parameter holds cannot be sent.
    /// </summary>
    public static Result<UploadNotificationParameters> GenerateUploadNotificationParameters(uint fileSize, byte[] file,
        string path, int chunkSize = DefaultChunkSize)
    {
        if (fileSize == 0 || file.Length == 0 || string.IsNullOrEmpty(path) || Encoding.ASCII.GetByteCount(path) > byte.MaxValue)
        {
            return Result.Fail<UploadNotificationParameters>(Resources.InvalidFileUploadRequest);
        }

        var packets = (int)((fileSize + chunkSize - 1) / chunkSize);
        var request = new FileManagement(FileManagementCommand.UploadFile,
        [
            new(FileManagementRequestParameter.RequestingPath, FileManagementParameterValue<string>.Create(path)),
            new(FileManagementRequestParameter.FileSize, FileManagementParameterValue<uint>.Create(fileSize)),
            new(FileManagementRequestParameter.NumberOfExpectedPackets, FileManagementParameterValue<uint>.Create((uint)packets)),
            new(FileManagementRequestParameter.PayloadChunckSize, FileManagementParameterValue<ushort>.Create((ushort)chunkSize)),
            new(FileManagementRequestParameter.FileCrc, FileManagementParameterValue<ushort>.Create(Crc16.ComputeChecksum(file))),
        ]);
        return Result.Ok(new UploadNotificationParameters(request, packets, chunkSize));
    }
}

public static class CertificatesUtils
{
    /// <summary>
    /// A download request for the certificate slot of the given type.
    /// </summary>
    public static FileManagement GenerateDownloadRequestParameters(FileManagementRequestParameterDownloadValue certificateType) =>
        new(FileManagementCommand.DownloadFile,
            [new(FileManagementRequestParameter.Download, FileManagementParameterValue<byte>.Create((byte)certificateType))]);

    /// <summary>
    /// The upload request for a certificate's text, sent as ASCII under its file name.
    /// </summary>
    public static Result<UploadNotificationParameters> GenerateUploadNotificationParameters(string fileContent, string fileName,
        int chunkSize)
    {
        var bytes = Encoding.ASCII.GetBytes(fileContent ?? string.Empty);
        return UploadFileUtils.GenerateUploadNotificationParameters((uint)bytes.Length, bytes, fileName, chunkSize);
    }
}
