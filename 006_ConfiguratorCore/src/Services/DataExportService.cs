using System.IO;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Core.DeviceInternalStatus;
using Configurator.Shared.Communication.Models.FileManagement;
using Configurator.Shared.Device;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Models.Enums;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using Newtonsoft.Json;

namespace Configurator.Core.Services;

/// <summary>
/// Saves what the connected device can give: its status, its log, accelerometer data, records and
/// dump files, each into the folder the user settings give for it.
/// </summary>
public class DataExportService
{
    private static readonly TimeSpan LogCaptureTime = TimeSpan.FromMinutes(1);
    private const int AccCaptureTimeSeconds = 10;

    private readonly ICommunication _communication;
    private readonly CurrentDevice _currentDevice;
    private readonly SettingsService _settingsService;
    private readonly IAsynchronousMessagePublisher _messagePublisher;

    public DataExportService(ICommunication communication, CurrentDevice currentDevice, SettingsService settingsService,
        IAsynchronousMessagePublisher messagePublisher)
    {
        _communication = communication;
        _currentDevice = currentDevice;
        _settingsService = settingsService;
        _messagePublisher = messagePublisher;
    }

    public Result ExportStatuses(string path)
    {
        if (_currentDevice.CurrentStatuses is null)
        {
            return Result.Fail(Resources.NoDataAvailable);
        }

        var statuses = StatusesMapper.GetStatuses(_currentDevice.CurrentStatuses, _currentDevice.CurrentInfo);
        if (statuses.IsFailure)
        {
            return statuses;
        }

        return WriteFile(path, JsonConvert.SerializeObject(statuses.Value, Formatting.Indented));
    }

    public async Task<Result> CaptureLogs(CancellationToken ct)
    {
        var log = await _communication.Capture.CaptureLog(LogCaptureTime, ct);
        if (log.IsFailure)
        {
            return log;
        }

        var directory = await _settingsService.GetLogPathAsync(PathType.DeviceLog);
        return WriteFile(Path.Combine(directory, $"{FilePrefix}.log"), log.Value.ToString());
    }

    /// <summary>
    /// Lets the device record for a while, then saves what it recorded.
    /// </summary>
    public async Task<Result> CaptureAccelerometer()
    {
        var ct = CancellationToken.None;
        var start = await _communication.Capture.StartCaptureAcc(AccCaptureTimeSeconds, ct);
        if (start.IsFailure)
        {
            return start;
        }

        await Task.Delay(TimeSpan.FromSeconds(AccCaptureTimeSeconds), ct);
        var stop = await _communication.Capture.StopCaptureAcc(ct);
        if (stop.IsFailure)
        {
            return stop;
        }

        var directory = await _settingsService.GetLogPathAsync(PathType.Accelerometer);
        Directory.CreateDirectory(directory);
        return await _communication.Capture.UploadAccData(directory, ct);
    }

    public Task<Result<RecordCaptureInfo>> ReadRecords(bool remove, CancellationToken ct) =>
        _communication.Capture.CaptureRecords(_messagePublisher.SignalRecordReadStatusAsync, remove, ct);

    public async Task<Result> CaptureDump(FileTransferStatusDelegate fileTransferStatusDelegate, FileChunkTransferStatusDelegate fileChunkTransferStatusDelegate)
    {
        // The folder is made by the file store as the first dump file is saved, once the device
        // has answered with its dump files.
        var directory = Path.Combine(await _settingsService.GetLogPathAsync(PathType.DeviceLog), FilePrefix);
        return await _communication.Files.CaptureDump(directory, fileTransferStatusDelegate, fileChunkTransferStatusDelegate, CancellationToken.None);
    }

    private string FilePrefix => $"{_currentDevice.FmType}_{_currentDevice.Imei}_{DateTime.Now:yyyy-MM-dd_HH-mm-ss}";

    private static Result WriteFile(string path, string content)
    {
        try
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path))!);
            File.WriteAllText(path, content);
            return Result.Ok();
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or ArgumentException or NotSupportedException)
        {
            return Result.Fail(string.Format(Resources.FailedToSaveFileFrmt, path));
        }
    }
}
