/*
 * Serves file operations for the FT link through IFileManagement by passing each request to one
 * FtConnectionContext and handing back its Result, so failures come back as failed Results rather
 * than exceptions. Downloads wrap the context's data in a DownloadItemContainer. Uploads read the
 * whole stream into memory and send it with FileType.Backup. The dump structure comes from a Logs
 * file-list request, with each path split to get its file name. SendDownloadCompletedAck sends
 * nothing to the device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Core.Communication.Interfaces;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.FtCommon;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Models.FileManagement;
using Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;
using Configurator.Shared.Web;
using EnsureThat;
using Jalterex.Tms.ProtoMessages;
using FileType = Jalterex.Tms.ProtoMessages.FileType;

namespace Configurator.Core.Communication.ConnectionManagers.Ft
{
    internal class FtFiles : IFileManagement
    {
        /// <summary>
        /// Every device request in this class goes through this context.
        /// </summary>
        private readonly FtConnectionContext _connectionContext;

        public FtFiles(FtConnectionContext connectionContext)
        {
            // EnsureArg.IsNotNull throws ArgumentNullException on null and returns the argument,
            // so a missing context fails at construction instead of on the first request.
            _connectionContext = EnsureArg.IsNotNull(connectionContext, nameof(connectionContext));
        }

        public Task<Result<DownloadChunk>> CaptureDump(int missingChunk, CancellationToken ct)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        public Task<Result> DeleteFilesFromDevice(string path, CancellationToken ct)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        public async Task<Result<IDownloadItem>> DownloadFileFromPath(string filePath, FileChunkTransferStatusDelegate? fileChunkTransferStatusDelegate, bool shouldReceiveAdditionalResponses = false, CancellationToken ct = default)
        {
          // The progress delegate is passed on to the context, which reports chunk progress while
          // the file downloads.
          var downloadResult = await _connectionContext.DownloadFileByPathAsync(filePath, fileChunkTransferStatusDelegate, ct: ct);
            // The error text is kept, and the failure is retyped to Result<IDownloadItem>.
            if (downloadResult.IsFailure)
                    return Result.Fail<IDownloadItem>(downloadResult.Error);

            // The cast makes Result.Ok produce Result<IDownloadItem>, which the return type needs,
            // instead of Result<DownloadItemContainer>.
            return Result.Ok((IDownloadItem)new DownloadItemContainer(downloadResult.Value));
        }

        public async Task<Result> UploadFileToDeviceAsync(Stream fileStream, string? fileInDevicePath, bool isCertificate, CancellationToken ct)
        {
            EnsureArg.IsNotNull(fileStream, nameof(fileStream));
            // A null or empty device path throws ArgumentException, which is what makes the
            // null-forgiving operator on the upload call hold.
            EnsureArg.IsNotNullOrEmpty(fileInDevicePath, nameof(fileInDevicePath));

            // By default, disposing the BinaryReader also disposes fileStream, so the caller's
            // stream is closed when this method returns.
            using var reader = new BinaryReader(fileStream);
            // This reads from the current position up to Length bytes, so the stream must support
            // Length (seekable), and a stream positioned past 0 yields fewer bytes.
            var file = reader.ReadBytes((int) fileStream.Length);
            
            var uploadResult = await _connectionContext.UploadFileAsync(FileType.Backup, fileInDevicePath!, file, ct);

            return uploadResult;
        }

        public async Task<Result<FileDumpStructure>> GetDumpFilesStructure(CancellationToken ct)
        {
            // The request ID comes from CommonFt.GetNextRequestId, and the context waits for a
            // reply of the FileList case.
            var requestedLogFilesPathsResult = await _connectionContext.SendRequestGetResponseAsync(new RootRequest
            {
                RequestId = CommonFt.GetNextRequestId(),
                FileList = new FileListByTypeRequest
                {
                    FileType = global::Jalterex.Tms.ProtoMessages.FileType.Logs
                }
            }, RootResponse.ResponseOneofCase.FileList, ct);
            
            if (requestedLogFilesPathsResult.IsFailure)
                return  Result.Fail<FileDumpStructure>(requestedLogFilesPathsResult.Error);

            var logFilesStructure = new FileDumpStructure();
            foreach (var logFilePath in requestedLogFilesPathsResult.Value.FileList.Paths)
            {
                // Splitting on both separators handles either path style. For example,
                // "logs\\a/b.log" gives "b.log", a path with no separator gives the whole string,
                // and a trailing separator gives an empty name.
                var serializedLogFilesPathArr = logFilePath.Split('/','\\');
                var logFile = new FilePath(logFilePath, serializedLogFilesPathArr[^1]); // ^1 means last element
                logFilesStructure.FilePaths.Add(logFile);
            }
            
            return Result.Ok(logFilesStructure);
        }

        public Task<Result> HandleFileDataSending(byte[] fileBytes, FileUploadInfo uploadInfo, CancellationToken ct)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        public Task<Result<List<CertificateFileInfo>>> ListExistingCertificateFiles(CancellationToken ct)
        {
            throw new NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        public async Task<Result<DeviceFileInfo>> RequestFileInfo(string filePath, CancellationToken ct)
        {
            // The context's result, success or failure, is returned unchanged.
            var fileInfoResult =await _connectionContext.GetFileInfoByPathAsync(filePath, ct);

            return fileInfoResult;
        }

        public Task<Result> SendDownloadCompletedAck(bool isSuccess, CancellationToken ct)
        {
            // The acknowledgement completes at once as a success, whatever isSuccess is.
            return Task.FromResult(Result.Ok());
        }
    }
}
