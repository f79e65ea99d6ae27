/*
 * Runs capture sessions over a shared device link: a timed text log capture, the start, stop and
 * upload of an accelerometer capture, and a record download that builds an in-memory record file.
 * Each public method passes its work to the shared link guard, so writing a command and reading
 * its replies happen inside one guarded call. Commands come from the command factory and are
 * written with FmbWriteAsync. Their replies are read back through the internal commands helper,
 * sometimes once for a first reply and again for a reply with a given response id. The record
 * download counts the records first and writes an IMEI preamble. It then loops, fetching and
 * writing batches and sometimes removing them, until the counts are met, the device reports no
 * more data, or the token is cancelled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Communication.Base.Interfaces;
using Configurator.Base.Communication;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Base.Converters;
using Configurator.Base.Functional;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Shared.Asynchronous;
using Configurator.Shared.Communication.Commands;
using Configurator.Shared.Communication.Commands.AdvancedCommands;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Web;
using NLog;
using static Configurator.StaticResources.Resources;

namespace Configurator.Core.Communication.ConnectionManagers.Fmb;

internal partial class FmbCapturing : ICapturingManagement
{
    private const int SerialPortReadRecordsTimeout = 30000;
    private const int BlueToothReadRecordsTimeout = 60000;
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();
    private readonly CommandFactory _commandFactory;
    private readonly FmbInternalCommands _internalCommands;
    private readonly IStpLink _link;
    private readonly AsyncSemaphoreGuard _linkGuard;

    /// <summary>
    /// Per-read timeout. It is given to ExecuteWithTimeout for each log line and passed to the
    /// command factory for the record commands.
    /// </summary>
    private readonly int _timeout;

    public FmbCapturing(
        IStpLink link,
        AsyncSemaphoreGuard linkGuard,
        CommandFactory commandFactory,
        FmbInternalCommands internalCommands, int timeout)
    {
        _link = link;
        _linkGuard = linkGuard;
        _commandFactory = commandFactory;
        _internalCommands = internalCommands;
        _timeout = timeout;
    }

    public async Task<Result<StringBuilder>> CaptureLog(TimeSpan logCaptureTimeout,
        CancellationToken cancellationToken)
    {
        // The guard wraps the whole capture, so enabling the log, the read loop and disabling the
        // log run as one unit on the link.
        return await _linkGuard.RunAsync(() => CaptureLogInternal(logCaptureTimeout, cancellationToken), nameof(CaptureLog));
    }

    public async Task<Result> StartCaptureAcc(int accCaptureTime, CancellationToken cancellationToken)
    {
        // The work is built as a task that has not started yet and is handed to the guard. The
        // capture time is sent as a single byte argument, so it is meant to fit in 0–255.
        var responseTask = new Task<Result<AdvancedResponse>>(() =>
            _commandFactory.CreateCommand(CommandId.StartAdvanced, new[] { (byte)accCaptureTime })
                .ToTaskResult(InvalidCommand)
                .OnSuccess(command => _link.FmbWriteAsync(command, cancellationToken).OnSuccess(() =>
                    _internalCommands.AdvancedReadInternal(command, cancellationToken))).Result);

        Result<AdvancedResponse> response = await _linkGuard.RunAsync(responseTask, nameof(StartCaptureAcc));

        // A failed write or read is returned as it is, and parsing is skipped.
        if (response.IsFailure)
            return response;

        // Turns the successful reply into a plain Result through StartAccResponseParser.
        return new StartAccResponseParser(response.Value).GetValue();
    }

    public Task<Result> StopCaptureAcc(CancellationToken cancellationToken)
    {
        return _linkGuard.RunAsync(() => _internalCommands.ExecuteAdvancedCommand(CommandId.StopAdvanced, cancellationToken), nameof(StopCaptureAcc));
    }

    public async Task<Result<List<AccResult>>> UploadAccData(CancellationToken cancellationToken)
    {
        return await _linkGuard.RunAsync(() => UploadAccDataInternal(cancellationToken), nameof(UploadAccData));
    }

    private async Task<Result<StringBuilder>> CaptureLogInternal(TimeSpan logCaptureTimeout,
        CancellationToken cancellationToken)
    {
        StringBuilder sb = new StringBuilder();
        // The result of the enable write is not checked, so the read loop runs even if this write
        // failed.
        await _link.FmbWriteAsync(EnableLogCommand.Default, cancellationToken).ConfigureAwait(false);

        // The linked source ends the loop on the caller's cancellation or when logCaptureTimeout
        // elapses, whichever comes first.
        using var captureTimeoutCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        captureTimeoutCts.CancelAfter(logCaptureTimeout);

        while (!captureTimeoutCts.IsCancellationRequested)
        {
            // Each read waits for the end byte 13 and is bounded by _timeout. A read that times
            // out or fails turns into a failed Result and is skipped, so the loop keeps going
            // until the capture window closes.
            Result<Response> response = await ResultTimeoutExtension
                .ExecuteWithTimeout(token => _link.ReadToExpectedEndAsync([13], token), _timeout,
                    captureTimeoutCts.Token)
                .ToResult(GotNothing)
                .ConfigureAwait(false);

            if (response.IsSuccess)
                sb.Append(response.Value.Text);
        }

        // CancellationToken.None lets the disable command still go out after the caller has
        // cancelled, which is one of the ways the loop above ends.
        await _link.FmbWriteAsync(DisableLogCommand.Default, CancellationToken.None).ConfigureAwait(false);

        // Always succeeds. An empty builder means no line arrived within the window.
        return Result.Ok(sb);
    }

    private async Task<Result<List<AccResult>>> UploadAccDataInternal(CancellationToken cancellationToken)
    {
        Result<AdvancedCommand> command = _commandFactory.CreateCommand(CommandId.GetAccData)
            .ToResult(InvalidCommand);

        // The first read returns the reply to GetAccData. Its ToAdditionalResponsesCount gives how
        // many further packets follow.
        Result<int> additionalResponsesCount = await _link
            .FmbWriteAsync(command.Value, cancellationToken)
            .OnSuccess(() => _internalCommands.AdvancedReadInternal(command.Value, ResponseId.GetAccData,
                cancellationToken))
            .OnSuccess(response => response.ToAdditionalResponsesCount(ResponseId.GetAccData))
            .ConfigureAwait(false);

        if (additionalResponsesCount.IsFailure)
            return Result.Fail<List<AccResult>>(additionalResponsesCount.Error);

        Log.Debug(() => $"Expected packets: {additionalResponsesCount.Value}.");
        List<AdvancedResponse> responses = new();
        // Reads one reply per expected packet. A failed read is dropped, so the parser may get
        // fewer responses than the count says.
        for (var i = 0; i < additionalResponsesCount.Value; i++)
        {
            await _internalCommands.AdvancedReadInternal(command.Value, cancellationToken).OnSuccess(response =>
                        responses.Add(response))
                .ConfigureAwait(false);
        }

        return new AccResultParser(responses).GetValue();
    }

    public async Task<Result<RecordCaptureInfo>> CaptureRecords(
        Func<RecordReadStatus, CancellationToken, Task> onRecordReadProgressed,
        bool deleteRecords,
        string imei,
        CancellationToken cancellationToken)
    {
        // The record count and the read loop both run inside the link guard. A count of zero
        // stops the capture here.
        return await _linkGuard.RunAsync(async () =>
        {
            Result<int> totalRecordCountResult = await GetTotalRecordCount(cancellationToken);

            if (totalRecordCountResult.IsFailure)
                return Result.Fail<RecordCaptureInfo>(totalRecordCountResult.Error, totalRecordCountResult.ErrorTitle);

            return await CaptureRecordsInternal(onRecordReadProgressed, deleteRecords, imei,
                totalRecordCountResult.Value, cancellationToken);
        }, nameof(CaptureRecords));
    }

    private async Task<Result<int>> GetTotalRecordCount(CancellationToken cancellationToken)
    {
        // Filled in by the last step of the chain below and read only when the chain succeeded.
        var totalRecordCount = 0L;
        // Two reads follow the write: a first reply, then the RecordsCountResponse. The first
        // eight bytes of the RecordsCountResponse payload hold the count as a big-endian 64-bit
        // value.
        Result<AdvancedResponse> response = await _commandFactory
            .CreateCommand(CommandId.GetRecordsCount, _timeout)
            .ToTaskResult(InvalidCommand)
            .OnSuccess(command => _link.FmbWriteAsync(command, cancellationToken).OnSuccess(() =>
                    _internalCommands.AdvancedReadInternal(command, cancellationToken))
                .OnSuccess(_ => _internalCommands.AdvancedReadInternal(command, ResponseId.RecordsCountResponse,
                    cancellationToken))
                .OnSuccess(res => { totalRecordCount = EndianBitConverter.Big.ToInt64(res.Payload, 0); }))
            .ConfigureAwait(false);

        if (response.IsFailure)
        {
            Log.Error(() => "Failed to read record count. Error: " + response.Error);
            return Result.Fail<int>(response.Error, FailedToReadRecords);
        }

        Log.Info(() => $"Total records found: {totalRecordCount}");
        // A count of zero is treated as a failure with the NoRecords title, so CaptureRecords
        // never starts the read loop.
        if (totalRecordCount == 0)
            return Result.Fail<int>(NoRecords__Description_, NoRecords);
        return Result.Ok((int)totalRecordCount);
    }

    private async Task<Result<RecordCaptureInfo>> CaptureRecordsInternal(
        Func<RecordReadStatus, CancellationToken, Task> onRecordReadProgressed,
        bool deleteRecords,
        string imei,
        int totalRecordCount,
        CancellationToken cancellationToken)
    {
        // The record file is built in memory and copied out with ToArray only when the read cycle
        // succeeds.
        await using var writer = new MemoryStream();
        CreateRecordFilePreamble(writer, imei);

        Result<string> recordsMetadataResult = await CycleRecordReadWrite(onRecordReadProgressed, deleteRecords,
            writer, totalRecordCount, cancellationToken);

        if (recordsMetadataResult.IsFailure)
            return Result.Fail<RecordCaptureInfo>(recordsMetadataResult.Error,
                recordsMetadataResult.ErrorTitle);

        return Result.Ok(new RecordCaptureInfo(recordsMetadataResult.Value, writer.ToArray()));
    }

    /// <summary>
    /// Writes the IMEI as a 2-byte big-endian length followed by its ASCII bytes. For a
    /// 15-character IMEI that is 00 0F and then 15 bytes, 17 bytes in all.
    /// </summary>
    private static void CreateRecordFilePreamble(Stream writer, string imei)
    {
        var imeiBytes = Encoding.ASCII.GetBytes(imei);

        var imeiLength = new byte[imeiBytes.Length + 2];

        Array.Copy(EndianBitConverter.Big.GetBytes((short)imeiBytes.Length), 0, imeiLength, 0, 2);
        Array.Copy(imeiBytes, 0, imeiLength, 2, imeiBytes.Length);

        writer.Write(imeiLength);
    }

    private async Task<Result<string>> CycleRecordReadWrite(
        Func<RecordReadStatus, CancellationToken, Task> onRecordReadProgressed,
        bool deleteRecords,
        Stream writer,
        int totalRecordCount,
        CancellationToken cancellationToken)
    {
        // Starts with the expected total and zero for the valid count, the bad count and the
        // payload length. The status value is passed through each step and reassigned from what
        // that step returns.
        RecordReadStatus recordReadStatus = new(totalRecordCount, 0, 0, 0);

        // If the token is cancelled, the loop stops before the next batch and the counts gathered
        // so far are returned through ResultByStatus.
        while (!cancellationToken.IsCancellationRequested)
        {
            (Maybe<AdvancedCommand> command, Result<AdvancedResponse> commandResponse)
                = await ExecuteGetRecordsCommand(cancellationToken).ConfigureAwait(false);

            (commandResponse, recordReadStatus) = await ParseRecordResponse(command,
                commandResponse, onRecordReadProgressed, recordReadStatus, cancellationToken).ConfigureAwait(false);
            if (commandResponse.IsFailure)
                return Result.Fail<string>(commandResponse.Error, commandResponse.ErrorTitle);

            // A reply that is not an ack, or an ack with status 0, ends the download normally with
            // whatever has been gathered.
            if (!AckResponse.TryParse(commandResponse.Value, out int recordsReadStatus) || recordsReadStatus == 0)
                return ResultByStatus(recordReadStatus);

            // The data reply is read with the same command that requested the batch, which is why
            // ExecuteGetRecordsCommand returns it.
            Result<AdvancedResponse> recordsDataResponse = await _internalCommands
                .AdvancedReadInternal(command.Value, ResponseId.RecordsResponse, cancellationToken)
                .ConfigureAwait(false);
            if (recordsDataResponse.IsFailure)
                return Result.Fail<string>(recordsDataResponse.Error, FailedToReadRecords);

            (ushort payloadLength, recordReadStatus) = await WriteResponse(recordsDataResponse.Value,
                onRecordReadProgressed, recordReadStatus, writer, cancellationToken);

            // An empty payload also ends the download.
            if (payloadLength == 0)
                return ResultByStatus(recordReadStatus);

            bool allDownloaded = AllDownloaded(recordReadStatus);

            // Read records are removed after every batch except the last one, whatever
            // deleteRecords is. After the last batch they are removed only when deleteRecords is
            // true.
            if (allDownloaded && !deleteRecords)
                return ResultByStatus(recordReadStatus);

            Result removeResult = await RemoveReadRecords(cancellationToken);
            if (removeResult.IsFailure)
                return Result.Fail<string>(removeResult.Error, DeleteReadRecords);

            if (allDownloaded) break;
        }

        return ResultByStatus(recordReadStatus);
    }

    /// <summary>
    /// Builds the outcome from the counts. For example, total 10, valid 8 and bad 2 give a success
    /// with the formatted message. Valid 0 gives FailedToReadRecords. A zero total or zero payload
    /// length gives NoRecords.
    /// </summary>
    private static Result<string> ResultByStatus(RecordReadStatus recordReadStatus)
    {
        string receivedPacketsInfo = string.Format(ReadRecordsResultFmt, recordReadStatus.CurrentValidCount,
            recordReadStatus.CurrentBadCount);
        if (recordReadStatus.TotalCount == 0 || recordReadStatus.TotalPayloadLength == 0)
            return Result.Fail<string>(NoRecords__Description_, NoRecords);
        if (recordReadStatus.CurrentValidCount == 0)
            return Result.Fail<string>(receivedPacketsInfo, FailedToReadRecords);
        return Result.Ok(receivedPacketsInfo);
    }

    /// <summary>
    /// True once valid plus bad reaches the expected total. For example, total 10 with 7 valid and
    /// 3 bad counts as done.
    /// </summary>
    private static bool AllDownloaded(RecordReadStatus recordReadStatus)
    {
        return recordReadStatus.TotalCount <= recordReadStatus.CurrentValidCount + recordReadStatus.CurrentBadCount;
    }

    /// <summary>
    /// Adds the payload length to the running total, then appends the payload to the file stream
    /// and reports progress. The record counts are not changed here.
    /// </summary>
    private static async Task<(ushort payloadLength, RecordReadStatus status)> WriteResponse(
        IAdvancedResponse recordsDataResponse,
        Func<RecordReadStatus, CancellationToken, Task> onRecordReadProgressed,
        RecordReadStatus recordReadStatus, Stream writer, CancellationToken cancellationToken)
    {
        var payloadLength = recordsDataResponse.PayloadLength;
        recordReadStatus.TotalPayloadLength += payloadLength;
        // An empty payload is neither written nor reported, and the caller treats it as the end of
        // the data.
        if (payloadLength == 0)
            return (payloadLength: 0, recordReadStatus);

        await writer.WriteAsync(recordsDataResponse.Payload, cancellationToken);
        // Progress is reported after the bytes are written, so the callback sees a stream that
        // already holds this batch.
        await onRecordReadProgressed(recordReadStatus, cancellationToken);

        return (payloadLength, recordReadStatus);
    }

    private async Task<(Maybe<AdvancedCommand>, Result<AdvancedResponse>)> ExecuteGetRecordsCommand(
        CancellationToken cancellationToken)
    {
        // The command is returned together with its first reply so the caller can read the
        // matching data reply with it.
        Maybe<AdvancedCommand> command = _commandFactory.CreateCommand(CommandId.GetRecords, _timeout);
        Result<AdvancedResponse> response =
            await _link.FmbWriteAsync(command.Value, cancellationToken).OnSuccess(() =>
                _internalCommands.AdvancedReadInternal(command.Value, cancellationToken)).ConfigureAwait(false);
        return (command, response);
    }

    private async Task<Result> RemoveReadRecords(CancellationToken cancellationToken)
    {
        // Writes the removal command and reads one reply. Only the success or failure of that
        // exchange is used.
        Result<AdvancedResponse> response = await _commandFactory
            .CreateCommand(CommandId.RemoveRecords, _timeout)
            .ToTaskResult("Invalid command")
            .OnSuccess(command => _link.FmbWriteAsync(command, cancellationToken).OnSuccess(() =>
                _internalCommands.AdvancedReadInternal(command, cancellationToken)))
            .ConfigureAwait(false);

        // A failed removal is logged and reported as a failed Result.
        if (response.IsFailure)
        {
            Log.Error("RemoveReadRecords() -> " + response.Error);
            // The DeleteReadRecords title is reused by CycleRecordReadWrite when it passes this
            // failure up.
            return Result.Fail<bool>(response.Error, DeleteReadRecords);
        }

        return Result.Ok(value: true);
    }
}
