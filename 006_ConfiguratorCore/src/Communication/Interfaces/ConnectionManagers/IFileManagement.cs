using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Models.FileManagement;
using Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.Interfaces.ConnectionManagers;

/// <summary>
/// Method definitions for management for working with all files related on the device
/// </summary>
public interface IFileManagement
{
    /// <summary>
    /// Captures dump files from device by sending DMDP and BMDP command in order: DMDP -> DMDP -> any other response
    /// </summary>
    /// <returns></returns>
    Task<Result<DownloadChunk>> CaptureDump(int missingChunk, CancellationToken ct);

    /// <summary>
    /// Deletes files from the device.
    /// </summary>
    /// <param name="path"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    Task<Result> DeleteFilesFromDevice(string path, CancellationToken ct);

    /// <summary>
    /// Downloads the file from the given path in the device.
    /// NOTE: callers need to open the connection themselves.
    /// </summary>
    /// <param name="filePath">Path to the file in the device</param>
    /// <param name="fileChunkTransferStatusDelegate">File chunk tansfer status updater</param>
    /// <param name="shouldReceiveAdditionalResponses">If true, the method does not send ACP command example FDND, FISD, FUSD. This is required when device is in WPS mode </param>
    /// <param name="ct">Cancellation token</param>
    /// <returns></returns>
    Task<Result<IDownloadItem>> DownloadFileFromPath(
        string filePath,
        FileChunkTransferStatusDelegate fileChunkTransferStatusDelegate,
        bool shouldReceiveAdditionalResponses = default,
        CancellationToken ct = default);

    /// <summary>
    /// Sends upload file data to device internal certificate directory.
    /// </summary>
    /// <param name="fileStream">file for sending to device.</param>
    /// <param name="fileInDevicePath">The path where will save the file in device.</param>
    /// <param name="isCertificate">Flag for uploading type, if it's TRUE, certificate uploading is used. Otherwise, regular file uploading is used.</param>
    /// <param name="ct">An <see cref="CancellationToken"/> observed while waiting for the task to complete</param>
    /// <returns>The result of the upload operation.</returns>
    Task<Result> UploadFileToDeviceAsync(Stream fileStream, string fileInDevicePath, bool isCertificate, CancellationToken ct);

    /// <summary>
    /// Parse information about dump files that needs to be downloaded
    /// </summary>
    /// <returns></returns>
    Task<Result<FileDumpStructure>> GetDumpFilesStructure(CancellationToken ct);

    /// <summary>
    /// Send the download complete ACK.
    /// </summary>
    /// <param name="isSuccess"></param>
    /// <param name="ct">Cancellation token</param>
    Task<Result> SendDownloadCompletedAck(bool isSuccess, CancellationToken ct);
    
    /// <summary>
    /// In a loop sends commands to the device in the format and the way stated in bt inter api documentation.
    /// The loop is executed until operation progress bytes count reaches 100%.
    /// <see cref="ACPCommands.FISD"/>, <see cref="ACPCommands.FDND"/> commands are used.
    /// </summary>
    /// <param name="fileBytes">The file is in byte arrays.</param>
    /// <param name="uploadInfo">The object of File uploading operation info.</param>
    /// <param name="ct">An <see cref="CancellationToken"/> observed while waiting for the task to complete</param>
    /// <returns>The result of the data sending operation.</returns>
    Task<Result> HandleFileDataSending(byte[] fileBytes, FileUploadInfo uploadInfo, CancellationToken ct);
    
    /// <summary>
    /// Request file info about the provided file path from device
    ///
    /// NOTE: it uses separate command path if the firmware has support
    /// otherwise it uses the legacy file info parser
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="ct"></param>
    /// <returns></returns>
    Task<Result<DeviceFileInfo>> RequestFileInfo(string filePath, CancellationToken ct);
        
    /// <summary>
    /// Captures and parses the existing certificate files in the device.
    /// </summary>
    /// <param name="ct"></param>
    /// <returns></returns>
    Task<Result<List<CertificateFileInfo>>> ListExistingCertificateFiles(CancellationToken ct);
}
