/*
 * SignalR hub that clients call to capture a dump or update firmware; progress and results go back
 * to the calling connection only. Each new connection joins the "Users" group and has the latest
 * stored messages replayed to it before connecting completes. Dump capture passes two callbacks to
 * the export service, which turn file and chunk progress into "DownloadFileUpdate" and
 * "DownloadChunkUpdate" messages, after the session id from the user's claims is set on the data
 * service.
 */
using Configurator.Core.Services;
using Configurator.Data;
using Configurator.Firmware.Update.Reader;
using Configurator.Shared.Communication.Models.FileManagement;
using Configurator.Shared.Extensions;
using Configurator.Shared.Firmware.FirmwareUpdate;
using Configurator.Shared.MessagePublisher;
using Configurator.StaticResources;
using Microsoft.AspNetCore.SignalR;
using NLog;
using System.Threading;

namespace ConfiguratorReact.SignalR;

public class ApplicationHub : Hub
{
    private static readonly ILogger Log = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// 420000 ms is seven minutes; the token made from it bounds the whole firmware update call.
    /// </summary>
    private const int MaxTimeForFwUpdateMs = 420000;
    private const string UsersGroup = "Users";

    private readonly DataExportService _dataExportService;
    private readonly FirmwareUpdateService _firmwareUpdateService;
    private readonly IDataService _dataService;
    private readonly IAsynchronousMessagePublisher _messagePublisher;
    private readonly IStatusUpdateService _statusUpdateService;

    public ApplicationHub(
        DataExportService dataExportService,
        FirmwareUpdateService firmwareUpdateService,
        IDataService dataService,
        IAsynchronousMessagePublisher messagePublisher,
        IStatusUpdateService statusUpdateService)
    {
        _dataExportService = dataExportService;
        _firmwareUpdateService = firmwareUpdateService;
        _dataService = dataService;
        _messagePublisher = messagePublisher;
        _statusUpdateService = statusUpdateService;
    }

    public override async Task OnConnectedAsync()
    {
        Log.Debug(() => $"ApplicationHub [{Context.ConnectionId}] connected.");
        await Groups.AddToGroupAsync(Context.ConnectionId, UsersGroup);

        // send stored messages when we get a new connection
        await SendRecentMessagesToConnectionAsync(Context.ConnectionId);
        await base.OnConnectedAsync();
    }

    public override async Task OnDisconnectedAsync(Exception exception)
    {
        Log.Debug(() => $"ApplicationHub [{Context.ConnectionId}] disconnected.");
        await base.OnDisconnectedAsync(exception);
    }

    public async Task CaptureDump()
    {
        SetSessionIdFromContext();
        var captureResult = await _dataExportService.CaptureDump(
            FileTransferStatusDelegate, ChunkTransferStatusDelegate);
        // An empty string tells the client the capture succeeded; otherwise it carries the error
        // text.
        var errorResult = captureResult.IsSuccess ? string.Empty : captureResult.Error;
        await Clients.Caller.SendAsync("CaptureDumpResult", errorResult);
    }

    public async Task UpdateFirmware(string firmwarePath)
    {
        _statusUpdateService.StopUpdating();

        // set exact timeout for whole firmware update operation
        using var ctSource = new CancellationTokenSource(MaxTimeForFwUpdateMs);
        // The progress callback does nothing, so the client hears only the final
        // "FirmwareUpdateResult".
        var updateResult = await _firmwareUpdateService.UpdateFirmware(firmwarePath, _ => { }, ctSource.Token);
        // The enum's description is used as a resource key for the localized text, and any error
        // details are appended after ". ".
        var resultDescription = Resources.ResourceManager.GetString(updateResult.Type.GetEnumDescription());
        if (!string.IsNullOrEmpty(updateResult.ErrorDetails))
        {
            resultDescription += ". " + updateResult.ErrorDetails;
        }

        // Only FirmwareUpdateResultType.Successful counts as success.
        var success = updateResult.Type == FirmwareUpdateResultType.Successful;
        await Clients.Caller.SendAsync("FirmwareUpdateResult", new { success, resultDescription });
    }

    private void SetSessionIdFromContext()
    {
        // With no "SessionId" claim, or one that is not a GUID, the data service's session is left
        // as it was.
        var claim = Context?.User?.Claims.FirstOrDefault(claim => claim.Type == "SessionId");
        if (claim != null && Guid.TryParse(claim.Value, out var sessionId))
        {
            _dataService.SetSessionId(sessionId);
        }
    }

    /// <summary>
    /// Replay runs on the thread pool; OnConnectedAsync awaits it, so it completes before
    /// base.OnConnectedAsync is called.
    /// </summary>
    private Task SendRecentMessagesToConnectionAsync(string connectionId) =>
        Task.Run(() => _messagePublisher.SendRecentMessagesToConnectionAsync(connectionId));

    private Task FileTransferStatusDelegate(
        FileTransferStatus transferStatus, CancellationToken ct) =>
        Clients.Caller.SendAsync("DownloadFileUpdate",
            new
            {
                currentFile = transferStatus.CurrentFile,
                totalFiles = transferStatus.FilesCount
            }, ct);

    private async Task ChunkTransferStatusDelegate(
        FileChunkTransferStatus transferStatus, CancellationToken ct)
    {
        // Math.Round defaults to banker's rounding: chunk 1 of 8 gives 12.5, reported as 12; chunk
        // 3 of 8 gives 37.5, reported as 38.
        var percent = (int)Math.Round(100d * transferStatus.CurrentChunk / transferStatus.ChunksCount, 0);
        await Clients.Caller.SendAsync("DownloadChunkUpdate", percent, ct);
    }
}
