/*
 * Commands for the device's file system: listing and downloading certificate files, downloading,
 * uploading and deleting other files, capturing a dump into a local directory, and querying file
 * info. Chunked transfers report progress through the status delegates passed in. Every call takes
 * a cancellation token and returns a Result, which carries the data when the call has any.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Models.FileManagement;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.Interfaces.CommandExecutors
{
    public interface IFileCommands
    {
        Task<Result<List<CertificateFileInfo>>> ListExistingCertificateFiles(CancellationToken ct);
        Task<Result<List<DownloadedFile>>> DownloadCertificateFilesFromDevice(List<string> certificateFilesPaths, FileChunkTransferStatusDelegate fileChunkTransferStatusDelegate, CancellationToken ct);
        Task<Result> DeleteFilesFromDevice(IEnumerable<string> paths, CancellationToken ct);
        Task<Result<byte[]>> DownloadFileFromDevice(string fileInDevicePath, FileChunkTransferStatusDelegate fileChunkTransferStatusDelegate, CancellationToken ct);
        Task<Result> UploadFileToDevice(Stream fileStream, string fileInDevicePath, bool isCertificate, CancellationToken ct);
        Task<Result> CaptureDump(string directoryPath, FileTransferStatusDelegate fileTransferStatusDelegate, FileChunkTransferStatusDelegate fileChunkTransferStatusDelegate, CancellationToken ct);
        Task<Result<DeviceFileInfo>> RequestFileInfo(string fileInDevicePath, CancellationToken ct);
    }
}
