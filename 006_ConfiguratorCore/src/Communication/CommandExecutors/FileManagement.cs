/*
 * Wraps device file operations (listing, downloading, uploading, deleting, file info and dump
 * capture) by resolving the connection manager and handing each request to its FileManagement
 * component, with failures carried back as Result values that OnSuccess passes through.
 * Certificate downloads, single-file downloads, deletes and dump capture run under the shared
 * command guard; listing, upload and file info go straight to the connection. Each download
 * follows one sequence: fetch the item, check IsValid, send a completion acknowledgement, then use
 * the bytes. Dump capture reads the device's dump structure, saves each file below a local
 * directory through the file store, and starts background text conversions on supported devices,
 * awaiting the unfinished ones before it returns.
 */
using System.Collections.Concurrent;
using System.Collections.Frozen;
using System.IO;
using System.Threading;
using Communication.Debug;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Core.Portation;
using Configurator.Shared.Asynchronous;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Models.FileManagement;
using Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;
using Configurator.Shared.Device;
using Configurator.Shared.Web;
using NLog;
using static Configurator.Base.Functional.TaskResultsExtensions;
using Resources = Configurator.StaticResources.Resources;


namespace Configurator.Core.Communication.CommandExecutors;

/// <summary>
/// Constructor parameters are copied into the readonly fields below. The command guard is shared
/// with other command executors that receive the same instance.
/// </summary>
internal class FileManagement(
        IConnectionManagerUser connectionManager,
        AsyncSemaphoreGuard commandGuard,
        LinkCancellationToken linkCancellationToken,
        IFileStore fileStore,
        IMessageTableLocator messageTableLocator,
        CurrentDevice currentDevice)
    : IFileCommands
{
    private readonly IConnectionManagerUser _connectionManager = connectionManager;
    private readonly AsyncSemaphoreGuard _commandGuard = commandGuard;
    /// <summary>
    /// Only dump capture uses this: GetDevicePaths and DownloadAndSaveDumpFile pass
    /// _linkCancellationToken.Get(ct).Token to the device instead of ct. Every other operation
    /// passes ct unchanged.
    /// </summary>
    private readonly LinkCancellationToken _linkCancellationToken = linkCancellationToken;
    private readonly IFileStore _fileStore = fileStore;
    private readonly IMessageTableLocator _messageTableLocator = messageTableLocator;
    private readonly CurrentDevice _currentDevice = currentDevice;
    
    // ReSharper disable once InconsistentNaming
    private static readonly NLog.Logger Log = LogManager.GetCurrentClassLogger();

    public Task<Result<List<CertificateFileInfo>>> ListExistingCertificateFiles(CancellationToken ct)
    {
        // Get() yields a Result holding the connection manager. OnSuccess makes the call only when
        // a connection is available; otherwise the connection failure is returned as is.
        return _connectionManager
            .Get()
            .OnSuccess(cm => cm.FileManagement.ListExistingCertificateFiles(ct));
    }

    public async Task<Result<List<DownloadedFile>>> DownloadCertificateFilesFromDevice(
        List<string> certificateFilesPaths,
        FileChunkTransferStatusDelegate fileChunkTransferStatusDelegate,
        CancellationToken ct)
    {
        // The operation name passed with the delegate identifies the guarded command to the guard.
        return await _commandGuard.RunAsync(
            () => DownloadCertificateFilesFromDeviceInternal(certificateFilesPaths, fileChunkTransferStatusDelegate, ct),
            nameof(DownloadCertificateFilesFromDevice));
    }

    public async Task<Result<byte[]>> DownloadFileFromDevice(
        string fileInDevicePath,
        FileChunkTransferStatusDelegate fileChunkTransferStatusDelegate,
        CancellationToken ct)
    {
        return await _commandGuard.RunAsync(
            () => DownloadFileFromDeviceInternal(fileInDevicePath, fileChunkTransferStatusDelegate, ct),
            nameof(DownloadFileFromDevice));
    }

    public async Task<Result> UploadFileToDevice(
        Stream fileStream,
        string fileInDevicePath,
        bool isCertificate,
        CancellationToken ct)
    {
        // Unlike the downloads, the upload does not go through the command guard.
        var result = await _connectionManager
            .Get()
            .OnSuccess(async cm => await cm.FileManagement.UploadFileToDeviceAsync(
                fileStream,
                fileInDevicePath,
                isCertificate,
                ct));

        return result;
    }

    public Task<Result> DeleteFilesFromDevice(
        IEnumerable<string> paths,
        CancellationToken ct)
    {
        return _commandGuard.RunAsync(
            () => DeleteFilesFromDeviceInternal(paths, ct),
            nameof(DeleteFilesFromDevice));
    }

    public Task<Result> CaptureDump(
        string directoryPath,
        FileTransferStatusDelegate fileTransferStatusDelegate,
        FileChunkTransferStatusDelegate fileChunkTransferStatusDelegate,
        CancellationToken ct)
    {
        return _commandGuard.RunAsync(
            () => CaptureDumpInternal(directoryPath: directoryPath,
                fileTransferStatusDelegate: fileTransferStatusDelegate,
                fileChunkTransferStatusDelegate: fileChunkTransferStatusDelegate,
                ct: ct),
            nameof(CaptureDump));
    }

    public async Task<Result<DeviceFileInfo>> RequestFileInfo(string fileInDevicePath, CancellationToken ct)
    {
        // Returns a cancellation failure before the connection manager is touched when the token
        // is already cancelled.
        if (ct.IsCancellationRequested)
        {
            return Result.Fail<DeviceFileInfo>(Resources.FileInfoCancelled);
        }

        // This command is not guarded, because if there is no active command other commands are
        // blocked and there is nothing to Abort, so this command can pass.
        var result = await _connectionManager
            .Get()
            .OnSuccess(cm => cm.FileManagement.RequestFileInfo(fileInDevicePath, ct))
            .ConfigureAwait(false);

        return result;
    }

    private async Task<Result<byte[]>> DownloadFileFromDeviceInternal(
        string fileInDevicePath,
        FileChunkTransferStatusDelegate fileChunkTransferStatusDelegate,
        CancellationToken ct)
    {
        // shouldReceiveAdditionalResponses is false for every download in this class.
        Result<IDownloadItem> downloadItemResult = await _connectionManager
            .Get()
            .OnSuccess(async cm => await cm.FileManagement.DownloadFileFromPath(
                fileInDevicePath,
                fileChunkTransferStatusDelegate,
                shouldReceiveAdditionalResponses: false,
                ct))
            .ConfigureAwait(false);
        if (downloadItemResult.IsFailure)
        {
            return Result.Fail<byte[]>(string.Format(Resources.ErrorOccuredWhileDownloadingFileFmt1,
                fileInDevicePath, downloadItemResult.Error));
        }

        IDownloadItem downloadedItem = downloadItemResult.Value;
        // An invalid item returns a failure before the acknowledgement is sent, so the device is
        // acknowledged only for items that pass IsValid.
        if (!downloadedItem.IsValid())
        {
            return Result.Fail<byte[]>(string.Format(Resources.DownloadedFileIsInvalidFmt0, fileInDevicePath));
        }

        // The acknowledgement's Result is discarded. The bytes are returned whether or not the
        // acknowledgement is sent.
        await _connectionManager
            .Get()
            .OnSuccess(async cm => await cm.FileManagement.SendDownloadCompletedAck(true, ct))
            .ConfigureAwait(false);

        Log.Info($"File '{fileInDevicePath}' was successfully downloaded.");

        return Result.Ok(downloadedItem.GetFileBytes());
    }

    private async Task<Result> DeleteFilesFromDeviceInternal(
        IEnumerable<string> paths,
        CancellationToken ct)
    {
        // Paths are deleted one at a time in enumeration order, and the loop stops at the first
        // failure. Files deleted before that point stay deleted. An empty sequence returns Ok.
        foreach (string path in paths)
        {
            Log.Info($"Deleting file '{path}'.");

            Result deleteResult = await _connectionManager
                .Get()
                .OnSuccess(cm => cm.FileManagement.DeleteFilesFromDevice(path, ct))
                .ConfigureAwait(false);
            if (deleteResult.IsFailure)
            {
                return Result.Fail(string.Format(Resources.FailedToDeleteFileFmt1, path, deleteResult.Error));
            }

            Log.Info(string.Format(Resources.FileWasSuccessfullyDeletedFmt0, path));
        }

        return Result.Ok();
    }

    private async Task<Result<List<DownloadedFile>>> DownloadCertificateFilesFromDeviceInternal(
        List<string> certificateFilesPaths,
        FileChunkTransferStatusDelegate fileChunkTransferStatusDelegate,
        CancellationToken ct)
    {
        var files = new List<DownloadedFile>();

        // Downloads run one after another. Any failure returns only an error, and files already
        // downloaded in this call are dropped. An empty path list returns Ok with an empty list.
        foreach (string certFilePath in certificateFilesPaths)
        {
            Log.Info($"Downloading certificate file '{certFilePath}'");

            Result<IDownloadItem> downloadResult = await _connectionManager
                .Get()
                .OnSuccess(cm => cm.FileManagement
                    .DownloadFileFromPath(
                        certFilePath,
                        fileChunkTransferStatusDelegate,
                        shouldReceiveAdditionalResponses: false,
                        ct));

            // The bare file name is used in the download-error message and as the DownloadedFile
            // name. The invalid-file message uses the full device path.
            string fileName = Path.GetFileName(certFilePath);

            if (downloadResult.IsFailure)
            {
                return Result.Fail<List<DownloadedFile>>(string.Format(Resources.ErrorOccuredWhileDownloadingFileFmt1,
                    fileName, downloadResult.Error));
            }

            IDownloadItem downloadedItem = downloadResult.Value;
            if (!downloadedItem.IsValid())
            {
                return Result.Fail<List<DownloadedFile>>(string.Format(Resources.DownloadedFileIsInvalidFmt0,
                    certFilePath));
            }

            files.Add(new DownloadedFile(fileName, downloadedItem.GetFileBytes()));

            await _connectionManager
                .Get()
                .OnSuccess(cm => cm.FileManagement.SendDownloadCompletedAck(true, ct));

            Log.Info($"Certificate file '{certFilePath}' was successfully downloaded");
        }
        return Result.Ok(files);
    }
    
    private async Task<Result> CaptureDumpInternal(
        string directoryPath,
        FileTransferStatusDelegate fileTransferStatusDelegate,
        FileChunkTransferStatusDelegate fileChunkTransferStatusDelegate,
        CancellationToken ct)
    {
        // GetDevicePaths turns an empty structure into a failure, so the loop below always has at
        // least one path.
        Result<List<FilePath>> deviceFlePathResult = await GetDevicePaths(ct);
        if (deviceFlePathResult.IsFailure)
        {
            return Result.Fail(deviceFlePathResult.Error, deviceFlePathResult.ErrorTitle);
        }

        // Conversion tasks run in parallel with the remaining downloads and are collected here so
        // they can be awaited before the method returns.
        var dumpFileConvertToTextTasks = new List<Task<bool>>();
        // Counts only files that were saved. Files skipped by the path check or by a failed
        // download do not count.
        var totalDownloaded = 0;
        for (var fileIndex = 0; fileIndex < deviceFlePathResult.Value.Count; fileIndex++)
        {
            FilePath filePath = deviceFlePathResult.Value[fileIndex];

            if (fileChunkTransferStatusDelegate is not null)
            {
                // Resets chunk progress to 0 of 100 before each file starts, so the progress
                // display does not carry over the previous file's final state.
                await fileChunkTransferStatusDelegate(new FileChunkTransferStatus(0, 100), ct);
            }

            if (fileTransferStatusDelegate is not null)
            {
                // The index is reported 1-based. With 3 dump files the updates are 1/3, 2/3 and
                // 3/3.
                await fileTransferStatusDelegate(new FileTransferStatus(fileIndex + 1, deviceFlePathResult.Value.Count), ct);
            }

            // Path.Combine returns the second argument unchanged when it is rooted, and it keeps
            // ".." segments. The check below therefore rejects device-supplied paths that would
            // land outside directoryPath.
            string fullPathToDestinationFile = Path.Combine(directoryPath, filePath.RelativePathToFile);
            if (!IsInsideDirectory(directoryPath, fullPathToDestinationFile))
            {
                Log.Warn($"{nameof(CaptureDumpInternal)}() -> skipping file {filePath.RelativePathToFile}, destination is outside of '{directoryPath}'");
                continue;
            }

            Result<byte[]> fileByteResult = await DownloadAndSaveDumpFile(fileChunkTransferStatusDelegate,
                fullDeviceFilePath: filePath.FullPathToFile,
                fullPathToDestinationFile,
                ct);

            // A failed download or save only skips that file. The capture as a whole fails only if
            // every file is skipped.
            if (fileByteResult.IsFailure)
            {
                Log.Warn($"{nameof(CaptureDumpInternal)}() -> skipping file {filePath.RelativePathToFile}, {fileByteResult.ErrorTitle} {fileByteResult.Error}");
                continue;
            }
            
            var convertingToTextAllowed = FtDumpConverterToText.DeviceSupported(_currentDevice);
            Log.Debug($"{nameof(CaptureDumpInternal)}({filePath.RelativePathToFile}) -> {nameof(convertingToTextAllowed)}:{convertingToTextAllowed}");
            if (convertingToTextAllowed)
            {
                // The bytes are converted on the thread pool while the loop moves on to the next
                // download. ct only stops the task from starting if it is already cancelled.
                // ParseAndSave's bool result is never read.
                dumpFileConvertToTextTasks.Add(Task.Run(() => new FtDumpConverterToText(
                        _messageTableLocator, _currentDevice, _fileStore, fileByteResult.Value)
                    .ParseAndSave(fullPathToDestinationFile), ct));
            }

            totalDownloaded++;
        }

        if (totalDownloaded == 0)
        {
            Log.Error("Failed to download dump");
            return Result.Fail(Resources.DownloadDumpFail);
        }

        // Only tasks still unfinished at this point are awaited. Tasks that have already completed
        // are not awaited again.
        foreach (Task<bool> convertToTask in dumpFileConvertToTextTasks.Where(task => !task.IsCompleted))
        {
            Log.Trace($"{nameof(CaptureDumpInternal)}() -> awaiting not completed task {nameof(FtDumpConverterToText)}");
            await convertToTask;
        }

        return Result.Ok();
    }

    /// <summary>
    /// Takes the path of fullPath relative to the directory and accepts it only when it points
    /// below the directory. Example: directory "dump" with "dump/a/b.bin" gives "a/b.bin", which is
    /// accepted. "dump/../x" gives "../x", which is rejected. The directory itself gives ".", which
    /// is also rejected. An empty or null directoryPath means the current directory.
    /// </summary>
    private static bool IsInsideDirectory(string directoryPath, string fullPath)
    {
        string basePath = Path.GetFullPath(string.IsNullOrEmpty(directoryPath) ? "." : directoryPath);
        string relative = Path.GetRelativePath(basePath, Path.GetFullPath(fullPath));
        // The IsPathRooted test covers GetRelativePath returning an absolute path, which happens
        // when the two paths share no common root, such as different drives.
        return relative != "."
               && relative != ".."
               && !relative.StartsWith(".." + Path.DirectorySeparatorChar)
               && !relative.StartsWith(".." + Path.AltDirectorySeparatorChar)
               && !Path.IsPathRooted(relative);
    }

    private async Task<Result<List<FilePath>>> GetDevicePaths(CancellationToken ct)
    {
        // The device request is made with the linked token rather than ct directly.
        Result<FileDumpStructure> dumpStructureResult = await _connectionManager
            .Get()
            .OnSuccess(async cm =>
                await cm.FileManagement
                    .GetDumpFilesStructure(_linkCancellationToken.Get(ct).Token));

        if (dumpStructureResult.IsFailure)
        {
            return Result.Fail<List<FilePath>>(dumpStructureResult.Error, dumpStructureResult.ErrorTitle);
        }

        List<FilePath> devicePaths = dumpStructureResult.Value.FilePaths;
        // An empty file list is reported as a failure here, so the capture never reaches an empty
        // download loop.
        if (devicePaths.Count == 0)
        {
            Log.Error("There are no dump files to download.");

            return Result.Fail<List<FilePath>>(Resources.NoDumpFiles);
        }

        return Result.Ok(devicePaths);
    }

    private async Task<Result<byte[]>> DownloadAndSaveDumpFile(
        FileChunkTransferStatusDelegate fileChunkTransferStatusDelegate,
        string fullDeviceFilePath,
        string fullPathToDestinationFolderFile,
        CancellationToken ct)
    {
        Result<IDownloadItem> result = await _connectionManager
            .Get()
            .OnSuccess(async cm => await cm.FileManagement.DownloadFileFromPath(
                fullDeviceFilePath,
                fileChunkTransferStatusDelegate,
                shouldReceiveAdditionalResponses: false,
                _linkCancellationToken.Get(ct).Token));

        if (result.IsFailure)
        {
            Log.Warn(
                $"{nameof(DownloadAndSaveDumpFile)}() -> Failed to download dump file: {fullDeviceFilePath}. Reason: {result.Error}"
            );
            
            return Result.Fail<byte[]>(result.Error, result.ErrorTitle);
        }

        IDownloadItem downloadedItem = result.Value;
        // An invalid item is neither acknowledged nor saved.
        if (downloadedItem.IsValid() is false)
        {
            Log.Error($"{nameof(DownloadAndSaveDumpFile)}() -> Invalid file");

            return Result.Fail<byte[]>(Resources.InvalidFile);
        }

        await _connectionManager
            .Get()
            .OnSuccess(async cm => await cm.FileManagement
                .SendDownloadCompletedAck(true, _linkCancellationToken.Get(ct).Token));

        byte[] bytes = downloadedItem.GetFileBytes();

        // The file is saved only after the acknowledgement. A failed save reports the destination
        // path but not the store's own error.
        Result saveResult = _fileStore.Save(fullPathToDestinationFolderFile, bytes);
        return saveResult.IsFailure
            ? Result.Fail<byte[]>(string.Format(Resources.FailedToSaveFileFrmt, fullPathToDestinationFolderFile))
            : Result.Ok(bytes);
    }
}
