/*
 * Carries request/response and file-transfer traffic with one device over an ILink. Outgoing
 * protobuf messages and text commands are wrapped into TMS packets on a numbered channel and
 * written to the link. Incoming payloads arrive through OnPayloadReceived and are sorted by
 * channel: protobuf replies go into per-request-ID queues, file channel messages go into one
 * shared FIFO, and text goes to the terminal hub line by line. The send methods poll those queues
 * every 10 ms until the expected message appears or a timeout ends the wait, and they drop a
 * request's queue when they finish. Start (either overload) must run before anything can be
 * received, and Stop must run before Start can be called again.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Text;
using Communication.Base.Interfaces;
using Communication.Base.Payload;
using Communication.Base.Protocol;
using Configurator.Base.Asynchronous;
using Configurator.Base.Communication;
using Configurator.Shared.Asynchronous;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Models.FileManagement;
using Configurator.Shared.Device;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Models;
using Configurator.Shared.Web;
using EnsureThat;
using Google.Protobuf;
using NLog;
using Jalterex.Tms.ProtoMessages;
using static Configurator.StaticResources.Resources;

namespace Configurator.FtCommon;

public class FtConnectionContext
{
    /// <summary>
    /// Channel numbers placed into outgoing TMS packets: 2 carries protobuf RootRequest messages, 1
    /// carries ASCII text commands, and 3 carries FileChannelData chunks and acks.
    /// </summary>
    private const byte ProtoCommandsChannel = 2;
    private const byte TextCommandsChannel = 1;
    /// <summary>
    /// Optional sink for upload status messages and for every protobuf message sent. It gets the
    /// same deferred text as the Debug log, as a Func, so formatting runs only if the receiver
    /// invokes it.
    /// </summary>
    private readonly Action<Func<string>>? _extraTraceSentMessagesAction;
    /// <summary>
    /// Single FIFO for every FileChannelData received on the file channel, not keyed by transfer.
    /// Upload and download clear it first, so leftovers from an earlier transfer are not read as
    /// acks or chunks.
    /// </summary>
    private readonly ConcurrentQueue<FileChannelData> _fileChannelQueue;

    /// <summary>
    /// Serializes protobuf request writes through RunAsync; file chunks, file acks and text
    /// commands are written without it.
    /// </summary>
    private readonly AsyncSemaphoreGuard _linkGuard;
    private readonly ITerminalHubPublisher _hubPublisher;
    /// <summary>
    /// Responses keyed by RequestId. Each key holds a queue, so several replies to one request
    /// (multipart replies ending in Ack) are kept in arrival order until the waiting sender
    /// dequeues them.
    /// </summary>
    private readonly ConcurrentDictionary<uint, ConcurrentQueue<RootResponse>> _rootResponses;
    /// <summary>
    /// Source of received payloads; it is null while stopped. _ownLinkListener records whether Stop
    /// must dispose it.
    /// </summary>
    private EventBasedPayloadHandler? _linkListener;
    private bool _ownLinkListener;
    private const byte FileTransferChannel = 3;
    /// <summary>
    /// During one upload a chunk may be sent at most this many times, counting resends after a
    /// Resend ack.
    /// </summary>
    private const int MaxChunkResendRetries = 3;
    /// <summary>
    /// Preferred values offered to the device in upload and download negotiation; the device's
    /// reply decides the values actually used.
    /// </summary>
    private const ulong PreferredFileTransferChunkSize = 1024;
    private const ulong PreferredFileTransferBytesBeforeAck = 8192;
    private static readonly ILogger Log = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Shared empty CurrentDevice that is held until SetCurrentDevice is called.
    /// </summary>
    private static readonly CurrentDevice NoCurrentDevice = new();
    /// <summary>
    /// Timeouts in milliseconds: one chunk write may take 1000, and waiting for a file channel ack
    /// or chunk may take 30000. A Resend ack causes a 200 pause, and a 10 pause comes before each
    /// upload chunk.
    /// </summary>
    private static readonly int MaxChunkSendTimeoutMs = 1000;
    private static readonly int MaxWaitForFileChannelAckMs = 30000;
    private static readonly int DelayAfterReceivedResendMs = 200;
    private static readonly int TimeoutBetweenSendingFileChunksMs = 10;
    private static readonly FileTransferParameters PreferredFileTransferParameters = new()
    {
        ChunkSize = PreferredFileTransferChunkSize,
        BytesAck = PreferredFileTransferBytesBeforeAck
    };

    /// <summary>
    /// Only checks and stores its arguments; nothing is received until Start is called. timeout is
    /// the limit each polling wait uses unless a caller passes its own millisecond override.
    /// </summary>
    public FtConnectionContext(ILink link, AsyncSemaphoreGuard linkGuard, ITerminalHubPublisher hubPublisher, int timeout,
        Action<Func<string>>? extraTraceSentMessagesAction = null)
    {
        Link = EnsureArg6.IsNotNull(link);
        _linkGuard = EnsureArg6.IsNotNull(linkGuard);
        _hubPublisher = EnsureArg6.IsNotNull(hubPublisher);
        Timeout = timeout;
        _extraTraceSentMessagesAction = extraTraceSentMessagesAction;
        _rootResponses = new ConcurrentDictionary<uint, ConcurrentQueue<RootResponse>>();
        _fileChannelQueue = new ConcurrentQueue<FileChannelData>();
        CurrentDevice = NoCurrentDevice;
    }

    public ILink Link { get; }
    internal int Timeout { get; }
    public CurrentDevice CurrentDevice { get; private set; }

    /// <summary>
    /// Creates and owns a LinkListener over Link whose payloads pass through
    /// TmsTransportProtocolHandler, then subscribes OnPayloadReceived. It throws if a listener is
    /// already set, so Stop must come first.
    /// </summary>
    public void Start()
    {
        Log.Debug("(" + Link.Address + ") Start was called. Own link listener will be created.");
        if (_linkListener != null)
        {
            throw new InvalidOperationException("_linkListener shall be null here. Did you forget to call Stop?");
        }

        _linkListener = new LinkListener(Link, payloadHandler => new TmsTransportProtocolHandler(payloadHandler));
        _ownLinkListener = true;
        _linkListener.OnPayloadReceived += OnPayloadReceived;
    }
    
    /// <summary>
    /// Uses a caller-supplied handler instead of creating one. Stop only unsubscribes from it and
    /// never disposes it, so the caller keeps ownership.
    /// </summary>
    public void Start(EventBasedPayloadHandler eventBasedPayloadHandler)
    {
        EnsureArg6.IsNotNull(eventBasedPayloadHandler);
        Log.Debug("(" + Link.Address + ") Start was called using external payload handler.");
        if (_linkListener != null)
        {
            throw new InvalidOperationException("_linkListener shall be null here. Did you forget to call Stop?");
        }
        _linkListener = eventBasedPayloadHandler;
        _ownLinkListener = false;
        _linkListener.OnPayloadReceived += OnPayloadReceived;
    }

    /// <summary>
    /// Does nothing when no listener is set. Otherwise it unsubscribes, disposes the listener only
    /// if Start() created it, and clears the field so Start may be called again.
    /// </summary>
    public void Stop()
    {
        Log.Debug("(" + Link.Address + ") Stop was called.");
        if (_linkListener != null)
        {
            _linkListener.OnPayloadReceived -= OnPayloadReceived;
            if (_ownLinkListener)
            {
                ((IDisposable)_linkListener).Dispose();
            }
            _linkListener = null;
        }
    }

    /// <summary>
    /// Replaces the device description as given; the argument is not checked.
    /// </summary>
    public void SetCurrentDevice(CurrentDevice currentDevice)
    {
        CurrentDevice = currentDevice;
    }

    /// <summary>
    /// Shortcut for requests whose only successful reply is Ack; a Nack or any other case becomes a
    /// failure.
    /// </summary>
    public async Task<Result<RootResponse>> SendRequestGetAckResponseAsync(RootRequest request,
        CancellationToken ct)
    {
        return await SendRequestGetResponseAsync(request, RootResponse.ResponseOneofCase.Ack, ct);
    }
    
    /// <summary>
    /// Accepts either Ack or Nack, so a Nack comes back as a successful Result and the caller must
    /// inspect ResponseCase.
    /// </summary>
    public async Task<Result<RootResponse>> SendRequestGetAckOrNackResponseAsync(RootRequest request,
        CancellationToken ct) => 
        await SendRequestGetResponseAsync(request, new[] { RootResponse.ResponseOneofCase.Ack,  RootResponse.ResponseOneofCase.Nack }, ct);

    public Task<Result<RootResponse>> SendRequestGetResponseAsync(RootRequest request,
        RootResponse.ResponseOneofCase requiredResponseCase, CancellationToken ct) => 
        SendRequestGetResponseAsync(request, new[] { requiredResponseCase }, ct);

    /// <summary>
    /// Sends the request, waits for the first response queued under its RequestId, and succeeds
    /// only if that response's case is in possibleResponseCases. For example, expecting
    /// [FileUpload] and receiving Nack yields a failure whose message names "[FileUpload]" and
    /// Nack. The finally block drops the request's queue on every path, including exceptions.
    /// </summary>
    public async Task<Result<RootResponse>> SendRequestGetResponseAsync(RootRequest request,
        IEnumerable<RootResponse.ResponseOneofCase> possibleResponseCases, CancellationToken ct)
    {
        try
        {
            var sendResult = await WriteRequestAsync(request, ct);
            if (sendResult.IsFailure)
            {
                return Result.Fail<RootResponse>(sendResult.Error);
            }

            var responseResult = await WaitForRootResponseAsync(request.RequestId, ct);
            if (responseResult.IsFailure)
            {
                return responseResult;
            }

            var rootResponse = responseResult.Value;
            // Only the first response is checked; any further responses for this ID are discarded
            // by the finally block.
            if (!possibleResponseCases.Contains(rootResponse.ResponseCase))
            {
                var expectedCasesString =  
                    "[" + String.Join(", ", possibleResponseCases) + "]";
                Log.Error(
                    $"({Link.Address}) Protobuf communication failure: expected one of {expectedCasesString} responses, but got {rootResponse.ResponseCase}. Request ID={rootResponse.RequestId}.");
                return Result.Fail<RootResponse>(string.Format(ProtoCommFailureUnexpectedResponseCaseFmt2,
                    expectedCasesString, rootResponse.ResponseCase, rootResponse.RequestId));
            }

            return responseResult;
        }
        finally
        {
            RemoveResponsesToRequest(request.RequestId);
        }
    }

    /// <summary>
    /// Collects every response of requiredResponseCase for one request until the device ends the
    /// sequence with Ack. For example, FileList, FileList, Ack returns a list of two, while
    /// FileList then Nack returns a failure and drops the collected item. Each wait gets a fresh
    /// full timeout, so the total time is not bounded by Timeout.
    /// </summary>
    public async Task<Result<IEnumerable<RootResponse>>> SendRequestGetMultipartResponseAsync(RootRequest request,
        RootResponse.ResponseOneofCase requiredResponseCase, CancellationToken ct)
    {
        try
        {
            Log.Trace(() =>
                $"({Link.Address}) RequestId={request.RequestId}: Sending {request.RequestCase} request, expecting multipart response {requiredResponseCase}.");
            
            var sendResult = await WriteRequestAsync(request, ct);
            if (sendResult.IsFailure)
            {
                Log.Error($"({Link.Address}) RequestId={request.RequestId}: Failed to send {request.RequestCase} request, got error: {sendResult.Error}.");
                return Fail(sendResult.Error);
            }

            var responses = new List<RootResponse>();
            bool completed = false;
            while (!completed)
            {
                // Responses are dequeued in arrival order from the request's queue; a gap longer
                // than Timeout between two parts fails the whole call.
                var responseResult = await WaitForRootResponseAsync(request.RequestId, ct);
                if (responseResult.IsFailure)
                {
                    Log.Error($"({Link.Address}) RequestId={request.RequestId}: Failed to get response, error: {responseResult.Error}.");
                    return Fail(responseResult.Error);
                }

                var rootResponseValue = responseResult.Value;
                if (rootResponseValue.ResponseCase == requiredResponseCase)
                {
                    responses.Add(rootResponseValue);
                    Log.Trace(() => $"({Link.Address}) RequestId={request.RequestId}: Got {responses.Count} responses.");
                }
                else if (rootResponseValue.ResponseCase == RootResponse.ResponseOneofCase.Ack)
                {
                    Log.Trace(() => $"({Link.Address}) RequestId={request.RequestId}: Got Ack response.");
                    completed = true;
                }
                else if (rootResponseValue.ResponseCase == RootResponse.ResponseOneofCase.Nack)
                {
                    var skipInfoReason = $"({Link.Address}) RequestId={request.RequestId}: Got Nack response.";
                    Log.Error(skipInfoReason);
                    return Fail(skipInfoReason);
                }
                else
                {
                    Log.Error(
                        $"({Link.Address}) Protobuf communication failure: expected {requiredResponseCase} response, but got {rootResponseValue.ResponseCase}. Request ID={rootResponseValue.RequestId}.");
                    return Fail(string.Format(ProtoCommFailureUnexpectedResponseCaseFmt2, requiredResponseCase,
                        rootResponseValue.ResponseCase, rootResponseValue.RequestId));
                }
            }

            return Result.Ok<IEnumerable<RootResponse>>(responses);
        }
        finally
        {
            RemoveResponsesToRequest(request.RequestId);
        }
    }
    
    /// <summary>
    /// Builds a failed multipart Result carrying the given message.
    /// </summary>
    internal static Result<IEnumerable<RootResponse>> Fail(string errorMessage) => 
        Result.Fail<IEnumerable<RootResponse>>(errorMessage);

    /// <summary>
    /// Encodes the command as ASCII, where Encoding.ASCII turns non-ASCII characters into '?'. It
    /// is sent on the text channel with the next packet sequence number and no flag bits. Replies
    /// are not awaited here; they arrive through OnPayloadReceived and go to the terminal hub. A
    /// null or empty command sends nothing and returns success.
    /// </summary>
    public async Task<Result> SendTextCommandToDeviceAsync(string command, CancellationToken ct)
    {
        if (!String.IsNullOrEmpty(command))
        {
            Log.Debug(() =>
                $"({Link.Address}): Writing command `{command}` to device channel {TextCommandsChannel}.");
            var requestBytes = Encoding.ASCII.GetBytes(command);
            var tmsPacket = TmsTransportProtocolHandler.CreateTmsPacket(TextCommandsChannel,
                CommonFt.GetNextPacketSequenceNr(), TmsBits.NoBit, requestBytes);
            return await Link.FmbWriteBytesAsync(tmsPacket, ct);
        }

        return Result.Ok();
    }

    /// <summary>
    /// Logs the request, then serializes it and refuses a zero-length result. It wraps the bytes on
    /// the proto channel and writes them under the link guard, and RunAsync's boolean result
    /// decides success or FailedToWriteToTheDevice.
    /// </summary>
    private async Task<Result> WriteRequestAsync(RootRequest request, CancellationToken ct)
    {
        EnsureArg6.IsNotNull(request);
        LogProtoMessageSent(ProtoCommandsChannel, request);
        byte[] requestBytes = request.ToByteArray();
        if (requestBytes.Length == 0)
        {
            return Result.Fail(MessageSizeWasNothingToSendFmt0);
        }

        byte[] tmsPacket = CommonFt.CreateTmsPacket(ProtoCommandsChannel, requestBytes);
        var tmsPacketMem = tmsPacket.AsMemory();
        
        var s = await _linkGuard.RunAsync(
            async () => await Link.WriteAsync(tmsPacketMem, ct), 
            nameof(WriteRequestAsync));
        
        if (!s)
        {
            return Result.Fail(FailedToWriteToTheDevice);
        }

        return Result.Ok();
    }

    /// <summary>
    /// Polls every 10 ms for a response queued under requestId until ct or the
    /// TaskRunnerWithTimeout limit of Timeout ends the loop. A failed Result carrying
    /// OperationTimeout is passed to RunAsync along with ct. The task is returned without being
    /// awaited, so the catch covers only exceptions RunAsync throws synchronously.
    /// </summary>
    private Task<Result<RootResponse>> WaitForRootResponseAsync(uint requestId, CancellationToken ct)
    {
        try
        {
            return new TaskRunnerWithTimeout(Timeout).RunAsync(async token =>
            {
                while (!token.IsCancellationRequested)
                {
                    if (TryGetResponseToRequest(requestId, out var response))
                        return Result.Ok(response);

                    await Task.Delay(10, token);
                }

                // Reached only when the token is cancelled between checks; Task.Delay throws on
                // its own if cancelled during the pause.
                throw new TaskCanceledException();
            }, ct, Result.Fail<RootResponse>(OperationTimeout));
        }
        catch (TaskCanceledException)
        {
            return Task.FromResult(
                Result.Fail<RootResponse>(string.Format(TimedOutWaitingForResponseToRequestFmt0, requestId)));
        }
    }

    /// <summary>
    /// Same polling as WaitForRootResponseAsync, but it dequeues the oldest message from the shared
    /// file channel queue, whether that is a chunk or an ack.
    /// </summary>
    private Task<Result<FileChannelData>> WaitForFileChannelResponseAsync(CancellationToken ct)
    {
        try
        {
            return new TaskRunnerWithTimeout(Timeout).RunAsync(async token =>
            {
                while (!token.IsCancellationRequested)
                {
                    if (TryGetFileChannelResponse(out var response))
                        return Result.Ok(response);

                    await Task.Delay(10, token);
                }

                throw new TaskCanceledException();
            }, ct, Result.Fail<FileChannelData>(OperationTimeout));
        }
        catch (TaskCanceledException)
        {
            return Task.FromResult(
                Result.Fail<FileChannelData>(TimedOutWaitingForResponseOnFileTransferChannel));
        }
    }
    
    /// <summary>
    /// Once at least one message is present, it drains every queued file channel message in one go,
    /// so acks that arrived together are judged together. A timeoutOverrideMs of 0 means Timeout is
    /// used; the upload passes 30000.
    /// </summary>
    private Task<Result<List<FileChannelData>>> WaitForAtLeastOneFileChannelResponseAsync(CancellationToken ct, int timeoutOverrideMs = 0)
    {
        try
        {
            return new TaskRunnerWithTimeout(timeoutOverrideMs == 0 ? Timeout : timeoutOverrideMs).RunAsync(async token =>
            {
                while (!token.IsCancellationRequested)
                {
                    // ToList forces the lazy drain once. Without it, Any and the returned sequence
                    // would each dequeue, and the returned items would lack the first one.
                    var allResponses = GetAllFileChannelResponses().ToList();
                    if (allResponses.Any())
                    {
                        Log.Trace($"({Link.Address}) Got {allResponses.Count} responses");
                        return Result.Ok(allResponses);
                    }

                    await Task.Delay(10, token);
                }

                throw new TaskCanceledException();
            }, ct, Result.Fail<List<FileChannelData>>(OperationTimeout));
        }
        catch (TaskCanceledException)
        {
            return Task.FromResult(
                Result.Fail<List<FileChannelData>>(TimedOutWaitingForResponseOnFileTransferChannel));
        }
    }

    /// <summary>
    /// Routes each received payload by channel: text to the terminal hub, protobuf replies into the
    /// per-request queues, and file channel messages into the shared FIFO. Payloads for other
    /// channels are only traced.
    /// </summary>
    private void OnPayloadReceived(object? sender, ReceivePayloadEventArgs e)
    {
        Log.Trace(() => $"({Link.Address}) Received {e.PayloadBytes.Length} bytes on channel {e.Channel}.");
        switch ((TMSChannel)e.Channel)
        {
            case TMSChannel.Text:
                // Decoded text is published on the thread pool without being awaited, so this
                // handler returns at once.
                var deviceResponse = Encoding.ASCII.GetString(e.PayloadBytes);
                if (!string.IsNullOrEmpty(deviceResponse))
                {
                    using var cancellationTokenSource = new CancellationTokenSource(1000);
                    Task.Run(() => OnTextCommandResponseReceivedAsync(deviceResponse), cancellationTokenSource.Token);
                }

                break;
            case TMSChannel.Proto:
                // Each proto payload is parsed as a RootResponse and filed under its RequestId,
                // where the waiting sender polls for it.
                var response = RootResponse.Parser.ParseFrom(e.PayloadBytes);
                if (response != null)
                {
                    LogProtoMessageReceived(e.Channel, response);
                    AddResponseToRequest(response);
                }
                else
                {
                    Log.Warn(
                        $"({Link.Address}) Received protobuf message that RootResponse.Parser failed to parse. Probably device has newer protocol than configurator program can understand.");
                }

                break;
            case TMSChannel.FileTransfer:
                // File channel payloads may carry either a chunk (File) or an acknowledgment
                // (Ack); both go into the same queue in arrival order.
                var fileData = FileChannelData.Parser.ParseFrom(e.PayloadBytes);
                if (fileData != null)
                {
                    LogProtoMessageReceived(e.Channel, fileData);
                    AddFileChannelData(fileData);
                }
                else
                {
                    Log.Warn(
                        $"({Link.Address}) Received protobuf message that FileChannelData.Parser failed to parse. Probably device has newer protocol than configurator program can understand.");
                }

                break;
            default:
                Log.Trace(() => $"({Link.Address}) Ignoring payload to this channel ({e.Channel}).");
                break;
        }
    }

    /// <summary>
    /// All lines from one payload share one timestamp. Splitting on '\n' leaves any '\r' in the
    /// lines and yields an empty last line when the text ends with '\n'. For example,
    /// "OK\r\nREADY\n" gives "OK\r", "READY" and "".
    /// </summary>
    private async Task OnTextCommandResponseReceivedAsync(string deviceResponse)
    {
        var receivedTime = DateTime.Now;
        var lines = deviceResponse.Split('\n');
        await _hubPublisher.SendPortMessagesForGroupAsync(Link.Address,
            lines.Select(line => new TerminalMessage(receivedTime, line, Link.Address)));
    }

    /// <summary>
    /// Tries to create the queue with this response as its first item. If a response with the same
    /// RequestId already created the queue, it appends instead. The error branch is reached only if
    /// the entry was removed between the two calls, for example by RemoveResponsesToRequest.
    /// </summary>
    private void AddResponseToRequest(RootResponse response)
    {
        var responseQueue = new ConcurrentQueue<RootResponse>([response]);
        if (!_rootResponses.TryAdd(response.RequestId, responseQueue))
        {
            if (_rootResponses.TryGetValue(response.RequestId, out var queue))
            {
                queue.Enqueue(response);
            }
            else
            {
                Log.Error(
                    $"({Link.Address}) Response queue synchronization error occured when adding response {response.ResponseCase} with request ID = {response.RequestId}.");
            }
        }
    }

    private void AddFileChannelData(FileChannelData fileData)
    {
        _fileChannelQueue.Enqueue(fileData);
    }

    /// <summary>
    /// Succeeds only when a queue exists for the ID and still has an item; on failure response is
    /// set to null.
    /// </summary>
    private bool TryGetResponseToRequest(uint requestId, [MaybeNullWhen(false)] out RootResponse response)
    {
        if (_rootResponses.TryGetValue(requestId, out var queue)
            && queue.TryDequeue(out response))
        {
            return true;
        }

        response = null;
        return false;
    }

    private bool TryGetFileChannelResponse([MaybeNullWhen(false)] out FileChannelData response)
    {
        return _fileChannelQueue.TryDequeue(out response);
    }

    /// <summary>
    /// Lazy iterator: items leave the queue only as the caller enumerates, so partial enumeration
    /// leaves the rest queued.
    /// </summary>
    private IEnumerable<FileChannelData> GetAllFileChannelResponses()
    {
        while (_fileChannelQueue.TryDequeue(out var response))
        {
            yield return response;
        }
    }

    private void ClearFileChannelResponsesQueue()
    {
        _fileChannelQueue.Clear();
    }

    /// <summary>
    /// Removes the whole queue for the ID; a response arriving later creates a new entry.
    /// </summary>
    private void RemoveResponsesToRequest(uint requestId)
    {
        _rootResponses.TryRemove(requestId, out _);
    }

    /// <summary>
    /// The Debug text and the extra-trace text are built by delegates, so formatting runs only if
    /// Debug logging is enabled or the action invokes its function.
    /// </summary>
    private void LogProtoMessageSent(byte channel, IMessage message)
    {
        Log.Debug(() =>
        {
            var s = CommonFt.FormatProtoMessage(message);
            return $"({Link.Address}) Sending {message.Descriptor.Name} protobuf message to channel {channel}:\n{s}";
        });
        _extraTraceSentMessagesAction?.Invoke(() =>
        {
            var s = CommonFt.FormatProtoMessage(message);
            return $"({Link.Address}) Sending {message.Descriptor.Name} protobuf message to channel {channel}:\n{s}";
        });
    }

    /// <summary>
    /// Received messages go only to the Debug log, not to the extra-trace action.
    /// </summary>
    private void LogProtoMessageReceived(byte channel, IMessage message)
    {
        Log.Debug(() =>
        {
            var s = CommonFt.FormatProtoMessage(message);
            return $"({Link.Address}) Received {message.Descriptor.Name} protobuf message on channel {channel}:\n{s}";
        });
    }

    /// <summary>
    /// Sends upload status text to the Trace log and, when set, to the extra-trace action.
    /// </summary>
    private void TraceSendingStatusMessage(LogMessageGenerator messageFunc)
    {
        Log.Trace(messageFunc);
        _extraTraceSentMessagesAction?.Invoke(() => messageFunc());
    }

    /// <summary>
    /// Logs the supplied text lazily at Debug (TraceIt does the same at Trace); a null function
    /// logs nothing.
    /// </summary>
    private static void DebugIt(Func<string>? getStringFn)
    {
        if (getStringFn != null)
        {
            Log.Debug(() => getStringFn());
        }
    }

    private static void TraceIt(Func<string>? getStringFn)
    {
        if (getStringFn != null)
        {
            Log.Trace(() => getStringFn());
        }
    }

    /// <summary>
    /// Checks whether filePath appears in the device's log file list, using an exact,
    /// case-sensitive match. If it does, the result gets file size 1234 and a FileName equal to the
    /// last '/' segment (for "logs/a.txt", "a.txt"). Otherwise the size is 0 and no name is set.
    /// The timestamp is 0 in both cases, and any reply other than FileList fails.
    /// </summary>
    public async Task<Result<DeviceFileInfo>> GetFileInfoByPathAsync(string filePath, CancellationToken ct)
    {
        EnsureArg6.IsNotNullOrEmpty(filePath);

        ct.ThrowIfCancellationRequested();

        Log.Debug($"({Link.Address}) Checking file info by path: `{filePath}`");
        var fileListRequest = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            FileList = new FileListByTypeRequest { FileType = FileType.LogFile }
        };
        var responseResult = await SendRequestGetResponseAsync(fileListRequest,
            RootResponse.ResponseOneofCase.FileList, ct);
        if (responseResult.IsFailure)
        {
            Log.Error($"({Link.Address}) RequestId={fileListRequest.RequestId}: Got error response: {responseResult.Error}.");
            return Result.Fail<DeviceFileInfo>(responseResult.Error);
        }

        var fileInfo = responseResult.Value.FileList.Paths.Any(path => path.Equals(filePath, StringComparison.Ordinal))
            ? new DeviceFileInfo(timeStamp: 0, fileSize: 1234) { FileName = filePath.Split('/').Last() }
            : new DeviceFileInfo(timeStamp: 0, fileSize: 0);
            
        return Result.Ok(fileInfo);
    }

    /// <summary>
    /// Negotiates an upload with a FileUpload request carrying the size, a CRC16 of the whole
    /// content and the preferred transfer parameters. It then streams chunks using the parameters
    /// the device returns. A path is required only for log files; for other types a null path is
    /// sent as empty. A device status other than Ok ends the upload with the device's error text.
    /// </summary>
    public async Task<Result> UploadFileAsync(FileType fileType, string? fileInDevicePath, ReadOnlyMemory<byte> fileBytes, CancellationToken ct)
    {
        if (fileType == FileType.LogFile)
        {
            EnsureArg6.IsNotNullOrWhiteSpace(fileInDevicePath);
        }
        ct.ThrowIfCancellationRequested();

        Log.Debug($"({Link.Address}) Uploading file ({fileType}, `{fileInDevicePath}`).");
        // Stale file channel messages must go before negotiation, because the upload loop and
        // FormatFileUploadError read everything queued.
        ClearFileChannelResponsesQueue();
        
        var fileSize = Convert.ToUInt64(fileBytes.Length);
        
        Log.Debug($"({Link.Address}) File size to transmit is {fileSize}. Negotiating about chunk size during file transmission.");
        var fileUploadRequest = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            FileUpload = new FileUploadRequest
            {
                FileType = fileType,
                FilePath = fileInDevicePath ?? String.Empty,
                FileInfo = new FileParameters
                {
                    FileSize = fileSize,
                    FileCrc16 = Crc16.ComputeChecksum(fileBytes.Span)
                },
                TransferParams = PreferredFileTransferParameters
            }
        };

        var responseResult = await SendRequestGetResponseAsync(fileUploadRequest,
            RootResponse.ResponseOneofCase.FileUpload, ct);

        if (responseResult.IsFailure)
        {
            Log.Error($"({Link.Address}) RequestId={fileUploadRequest.RequestId}: Got error response: {responseResult.Error}.");
            return Result.Fail(responseResult.Error);
        }
        
        var response = responseResult.Value;
        if (response.FileUpload.Status != FileStatus.Ok)
        {
            return FormatFileUploadError(response.FileUpload);
        }

        return await UploadFileByNegotiationResponse(response.FileUpload, fileBytes, ct);
    }

    /// <summary>
    /// Sends chunks in order and waits for the device's file channel acks after every BytesAck
    /// bytes and after the last chunk. Example with chunk size 1024, BytesAck 8192 and a 20000-byte
    /// file: 20 chunks, the last one 544 bytes. It waits after chunk 8, after chunk 16 (an Ok ack
    /// of 8192 raised the threshold to 16384), and after chunk 20. An empty file gives zero chunks
    /// and succeeds without sending any.
    /// </summary>
    private async Task<Result> UploadFileByNegotiationResponse(FileUploadResponse fileUploadResponse,
        ReadOnlyMemory<byte> fileMemory, CancellationToken ct)
    {
        ulong chunkSize = fileUploadResponse.TransferParams.ChunkSize;
        ulong bytesBeforeNextAck = fileUploadResponse.TransferParams.BytesAck;
        ulong bytesDeviceReceived = 0;
        ulong fileSize = (ulong)fileMemory.Length;
        // The decimal division is rounded up, so a partial last chunk is counted.
        ulong chunksToSend = (ulong)Math.Ceiling((decimal)fileSize / chunkSize);
        ulong totalBytesSent = 0;
        // Send counters are indexed by chunk number starting at 1, so index 0 is unused.
        var chunkSentCounters = new int[chunksToSend + 1];
        
        for (ulong chunkNo = 1; chunkNo <= chunksToSend; chunkNo++)
        {
            ct.ThrowIfCancellationRequested();
            Log.Debug($"({Link.Address}) Sending file chunk {chunkNo} / {chunksToSend}.");
            // Post-increment yields how many times this chunk was already sent, so the fourth
            // attempt (value 3) fails the upload.
            var chunkSendRetry = chunkSentCounters[chunkNo]++;
            if (chunkSendRetry >= MaxChunkResendRetries)
            {
                return Result.Fail(string.Format(ReachedSendRetryCountFmt1, chunkNo, chunkSendRetry));
            }
            
            // Offsets derive from the chunk number, so after a rewind the same data is resent at
            // the same offset. For example, chunk 3 with size 1024 starts at 2048 and carries
            // min(1024, remaining) bytes.
            var dataOffset = (chunkNo - 1) * chunkSize;
            ulong unsentBytes = fileSize - dataOffset;
            int from = (int)dataOffset;
            int length = (int)Math.Min(chunkSize, unsentBytes);
            var chunkPayload = ByteString.CopyFrom(fileMemory.Span[from..(from + length)]);

            // This pause comes before every chunk, including the first.
            await Task.Delay(TimeoutBetweenSendingFileChunksMs, ct);
            var sendResult = await SendFileChunkAsync(
                new FileChannelData { File = new FileChunk { Payload = chunkPayload, PayloadOffset = dataOffset } },
                ct);
            
            if (sendResult.IsFailure)
            {
                Log.Debug($"({Link.Address}) Failed to send chunk: {sendResult.Error}.");
                return sendResult;
            }
            
            // totalBytesSent counts bytes handed to the link and is reset to the confirmed count
            // on Resend; it is not the device's confirmed total.
            totalBytesSent += (ulong)chunkPayload.Length;
            
            Log.Trace(() => $"({Link.Address}) chunkNo={chunkNo}, dataOffset={dataOffset}, bytesBeforeNextAck={bytesBeforeNextAck}");

            // Keeps sending without waiting until the ack threshold is reached or the last chunk
            // has been sent.
            if (chunkNo < chunksToSend && totalBytesSent < bytesBeforeNextAck)
            {
                continue;
            }
            
            if (chunkNo == chunksToSend)
            {
                TraceSendingStatusMessage(() =>
                    $"Upload completed, sent {totalBytesSent}/{fileSize} bytes in {chunksToSend} chunks.");
            }
            
            Log.Debug($"({Link.Address}) Waiting for Ack from file channel.");
            Result<List<FileChannelData>> fileChannelResponsesResult;
            try
            {
                // The wait is bounded by the LimitByTimeout token and by passing the same 30000 ms
                // to the runner. Cancellation, by that limit or by ct, becomes a failure result
                // here instead of an exception.
                using var delayCTSource = ct.LimitByTimeout(MaxWaitForFileChannelAckMs);
                fileChannelResponsesResult = await WaitForAtLeastOneFileChannelResponseAsync(delayCTSource.Token, MaxWaitForFileChannelAckMs);
            }
            catch (OperationCanceledException)
            {
                return Result.Fail($"Waiting for file channel response exceeded maximum allowed timeout of {MaxWaitForFileChannelAckMs} ms.");
            }
            if (fileChannelResponsesResult.IsFailure)
            {
                Log.Error($"({Link.Address}) Failed to get ack, error: {fileChannelResponsesResult.Error}.");
                return Result.Fail(fileChannelResponsesResult.Error);
            }

            // Several acks may be queued at once; the one whose Status has the highest numeric
            // value decides how the upload continues.
            var mostSevereAck = GetMostSevereFileDataAck(fileChannelResponsesResult.Value);
            if (mostSevereAck == null)
            {
                var unexpectedDeviceResponseError = $"({Link.Address}) Failed to get ack from device within allowed timeout of {MaxWaitForFileChannelAckMs} ms.";
                Log.Error(unexpectedDeviceResponseError);
                return Result.Fail(unexpectedDeviceResponseError);
            }
            
            switch (mostSevereAck.Ack.Status)
            {
                // Resend rewinds to the byte count the device confirmed: chunkNo becomes AckBytes
                // / chunkSize, and the for loop's increment moves to the next chunk. For example,
                // AckBytes 3072 with chunk size 1024 gives chunkNo 3, so chunk 4 at offset 3072 is
                // sent next. AckBytes 3000 rounds down to 2, so chunk 3 at offset 2048 is resent.
                case FileStatus.Resend:
                    string debugMessage = $"({Link.Address}) Will sleep {DelayAfterReceivedResendMs} ms...";
                    TraceSendingStatusMessage(() => debugMessage);
                    Log.Debug(debugMessage);
                    await Task.Delay(DelayAfterReceivedResendMs, ct);
                    totalBytesSent = bytesDeviceReceived = mostSevereAck.Ack.AckBytes;
                    bytesBeforeNextAck = bytesDeviceReceived + fileUploadResponse.TransferParams.BytesAck;
                    chunkNo = bytesDeviceReceived / chunkSize;
                    break;
                // Ok only moves the ack threshold BytesAck beyond the confirmed count, and sending
                // continues with the next chunk. After the last chunk, an Ok lets the loop end and
                // the upload succeed.
                case FileStatus.Ok:
                    bytesDeviceReceived = mostSevereAck.Ack.AckBytes;
                    bytesBeforeNextAck = bytesDeviceReceived + fileUploadResponse.TransferParams.BytesAck;
                    break;
                // Error reports the device's error code and message; the remaining statuses report
                // only the status.
                case FileStatus.Error:
                    return Result.Fail(
                        string.Format(DeviceErrorWithCodeMsgFmt1, mostSevereAck.Ack.Error, mostSevereAck.Ack.ErrMsg));
                case FileStatus.Exists:
                case FileStatus.ErrOom:
                case FileStatus.Crc:
                default:
                    return Result.Fail(string.Format(DeviceErrorWithCodeFmt0, mostSevereAck.Ack.Status));
            }

            Log.Debug(() => $"({Link.Address}) Upload state: {nameof(totalBytesSent)}={totalBytesSent}, {nameof(bytesDeviceReceived)}={bytesDeviceReceived}, {nameof(bytesBeforeNextAck)}={bytesBeforeNextAck}, {nameof(chunkNo)}={chunkNo}");
        }
        return Result.Ok();
    }

    /// <summary>
    /// Returns null for an empty list. Otherwise it starts with the first item and replaces it only
    /// with a strictly higher status, so among equal statuses the earliest wins. For example,
    /// statuses with values 0, 2, 2 select the first ack with value 2.
    /// </summary>
    private FileChannelData? GetMostSevereFileDataAck(List<FileChannelData> bytesReceivedAcks)
    {
        var mostSevereAck = bytesReceivedAcks.FirstOrDefault();
        foreach (var bytesReceivedAck in bytesReceivedAcks)
        {
            Log.Debug(() => "(" + Link.Address + ") Got file channel Ack:\n" + CommonFt.FormatProtoMessage(bytesReceivedAck));
            if ((int)bytesReceivedAck.Ack.Status > (int)(mostSevereAck?.Ack.Status ?? FileStatus.Ok))
            {
                mostSevereAck = bytesReceivedAck;
            }
        }
        return mostSevereAck;
    }

    /// <summary>
    /// Download without progress reporting.
    /// </summary>
    public Task<Result<byte[]>> DownloadFileByPathAsync(string filePathOnDevice, CancellationToken ct)
    {
        return DownloadFileByPathAsync(filePathOnDevice, fileDownloadProgressCallback: null, ct);
    }
    
    /// <summary>
    /// Negotiates a download of a log file by path and fails on a non-Ok status or a missing or
    /// zero file size before any chunk is received. It clears the file channel queue first, so
    /// stale chunks or acks are not taken as this file's data.
    /// </summary>
    public async Task<Result<byte[]>> DownloadFileByPathAsync(string filePathOnDevice, FileChunkTransferStatusDelegate? fileDownloadProgressCallback, CancellationToken ct)
    {
        EnsureArg6.IsNotNullOrEmpty(filePathOnDevice);

        ct.ThrowIfCancellationRequested();

        Log.Debug($"({Link.Address}) Starting to download file from device by path `{filePathOnDevice}`.");
        ClearFileChannelResponsesQueue();

        Log.Debug($"({Link.Address}) Negotiating about download parameters.");
        var fileDownloadRequest = new RootRequest
        {
            RequestId = CommonFt.GetNextRequestId(),
            FileDownload = new FileDownloadRequest
            {
                FileType = FileType.LogFile,
                FilePath = filePathOnDevice,
                TransferParams = PreferredFileTransferParameters
            }
        };

        var responseResult = await SendRequestGetResponseAsync(fileDownloadRequest,
            RootResponse.ResponseOneofCase.FileDownload, ct);
        
        if (responseResult.IsFailure)
        {
            Log.Error($"({Link.Address}) RequestId={fileDownloadRequest.RequestId}: Got error response: {responseResult.Error}.");
            return Result.Fail<byte[]>(responseResult.Error);
        }

        var response = responseResult.Value;
        if (response.FileDownload.Status != FileStatus.Ok)
        {
            return Result.Fail<byte[]>($"File download responded with {response.FileDownload.Status}");
        }

        if (response.FileDownload.FileInfo == null  || response.FileDownload.FileInfo.FileSize <= 0)
        {
            return Result.Fail<byte[]>($"Device responded with status OK, but reported file size {response.FileDownload.FileInfo?.FileSize}.");
        }

        return await DownloadFileByNegotiationResponse(response.FileDownload, fileDownloadProgressCallback, ct);
    }

    /// <summary>
    /// Pulls chunks until DownloadState reports completion, reporting progress as 0 before the
    /// first chunk and as ChunkNo after each one. The assembled bytes must match the negotiated
    /// size exactly. Only then is a final ack for the full length sent and the content returned.
    /// Any failed step returns its error without sending the final ack.
    /// </summary>
    private async Task<Result<byte[]>> DownloadFileByNegotiationResponse(FileDownloadResponse negotiation, FileChunkTransferStatusDelegate? fileDownloadProgressCallback, CancellationToken ct)
    {
        FileTransferParams transferParams = CommonFt.FromNegotiation(negotiation);

        Log.Debug(() => $"({Link.Address}) Negotiated download parameters:\n{nameof(transferParams.FileSize)} :{transferParams.FileSize} {nameof(transferParams.ChunkSize)}: {transferParams.ChunkSize}, {nameof(transferParams.ChunksExpected)}: {transferParams.ChunksExpected}, {nameof(transferParams.BytesBeforeNextAck)}: {transferParams.BytesBeforeNextAck}.");

        var downloadState = new DownloadState(transferParams);
        
        if (fileDownloadProgressCallback != null)
        {
            await fileDownloadProgressCallback.Invoke(new FileChunkTransferStatus(0, transferParams.ChunksExpected), ct);
        }

        while (!downloadState.IsCompleted)
        {
            ct.ThrowIfCancellationRequested();
            var downloadNextChunkResult = await DownloadNextChunkAsync(downloadState, ct);
            if (downloadNextChunkResult.IsFailure)
            {
                return Result.Fail<byte[]>(downloadNextChunkResult.Error);
            }
            
            Log.Debug(
                $"({Link.Address}) Received chunk {downloadState.ChunkNo} from file channel.");

            if (fileDownloadProgressCallback != null)
            {
                await fileDownloadProgressCallback.Invoke(new FileChunkTransferStatus(downloadState.ChunkNo, transferParams.ChunksExpected), ct);
            }
        }

        byte[] allReceivedBytes = downloadState.ReceivedBytes.ToArray();
        if (allReceivedBytes.Length != transferParams.FileSize)
        {
            return Result.Fail<byte[]>(
                $"Received {allReceivedBytes.Length} bytes, but expected {transferParams.FileSize} bytes.");
        }

        Log.Debug($"({Link.Address}) Sending final file channel Ack. Ack bytes:  {allReceivedBytes.Length}.");
        // The length is passed as int here, and SendDownloadAckBytesAsync widens it to ulong for
        // the message.
        var finalAckResult = await SendDownloadAckBytesAsync((int)allReceivedBytes.Length, ct);
        if (finalAckResult.IsFailure)
        {
            return Result.Fail<byte[]>(finalAckResult.Error);
        }

        return Result.Ok(allReceivedBytes);
    }
    
    /// <summary>
    /// One download step: it first sends an intermediate ack if DownloadState asks for one, then
    /// waits up to 30000 ms for the next file channel message. The message must be a chunk whose
    /// offset equals the expected offset; an ack-only message or a different offset fails the
    /// download. Accepted payloads are appended to the state.
    /// </summary>
    private async Task<Result> DownloadNextChunkAsync([NotNull] DownloadState downloadState, CancellationToken ct)
    {
        if (downloadState.NeedToSendAck)
        {
            Log.Debug(
                $"({Link.Address}) Sending file channel Ack. Ack bytes:  {downloadState.CurrentAckBytes}.");
            var ackSendResult = await SendDownloadAckBytesAsync(downloadState.CurrentAckBytes, ct);

            if (ackSendResult.IsFailure)
            {
                return Result.Fail<byte[]>(ackSendResult.Error);
            }
        }

        Log.Debug($"({Link.Address}) Waiting for chunk {downloadState.ChunkNo} from file channel.");
        Result<FileChannelData> responseResult;

        try
        {
            using var delayCTSource = ct.LimitByTimeout(MaxWaitForFileChannelAckMs);
            responseResult = await WaitForFileChannelResponseAsync(delayCTSource.Token);
        }
        catch (OperationCanceledException)
        {
            return Result.Fail<byte[]>($"Waiting for file channel response exceeded maximum allowed timeout of {MaxWaitForFileChannelAckMs} ms.");
        }

        if (responseResult.IsFailure)
        {
            Log.Error($"({Link.Address}) Failed to get ack, error: {responseResult.Error}.");
            return Result.Fail<byte[]>(responseResult.Error);
        }

        var bytesReceivedAck = responseResult.Value;
        Log.Debug(() => "(" + Link.Address + ") Got file channel Ack:\n" + CommonFt.FormatProtoMessage(bytesReceivedAck));
        
        if (bytesReceivedAck.File != null)
        {
            // PayloadOffset is cast to int before it is compared with the expected offset.
            if ((int)bytesReceivedAck.File.PayloadOffset != downloadState.ExpectedChunkPayloadOffset)
            {
                return Result.Fail<byte[]>(
                    $"Received chunk with payload offset {bytesReceivedAck.File.PayloadOffset}, but expected {downloadState.ExpectedChunkPayloadOffset}.");
            }

            var receivedChunkPayload = bytesReceivedAck.File.Payload.ToByteArray();
            downloadState.AddReceivedChunk(receivedChunkPayload);
        }
        else
        {
            return Result.Fail<byte[]>($"Ack handling is not implemented in download (status={bytesReceivedAck.Ack.Status}).");
        }

        return Result.Ok();
    }

    /// <summary>
    /// Builds a FileChannelData ack with the given byte count and writes it on the file transfer
    /// channel directly through Link, without the link guard.
    /// </summary>
    private async Task<Result> SendDownloadAckBytesAsync(int ackBytes, CancellationToken ct)
    {
        var fileChannelData = new FileChannelData
        {
            Ack = new FileDataAck
            {
                AckBytes = (ulong)ackBytes
            }
        };

        byte[] requestBytes = fileChannelData.ToByteArray();
        byte[] tmsPacket = CommonFt.CreateTmsPacket(FileTransferChannel, requestBytes);
        LogProtoMessageSent(FileTransferChannel, fileChannelData);
        
        if (!await Link.WriteAsync(tmsPacket.AsMemory(), ct))
        {
            return Result.Fail(FailedToWriteToTheDevice);
        }

        return Result.Ok();
    }

    /// <summary>
    /// Limits one chunk write to 1000 ms. Cancellation, by that limit or by ct, is returned as the
    /// timeout failure instead of being thrown.
    /// </summary>
    private async Task<Result> SendFileChunkAsync(FileChannelData request, CancellationToken ct)
    {
        try
        {
            using var delayCTSource = ct.LimitByTimeout(MaxChunkSendTimeoutMs);
            var sendResult = await WriteFileChunkAsync(request, delayCTSource.Token);
            if (sendResult.IsFailure)
            {
                return Result.Fail(sendResult.Error);
            }

            return Result.Ok();
        }
        catch (OperationCanceledException)
        {
            return Result.Fail($"Sending chunk at offset {request.File.PayloadOffset} exceeded maximum allowed timeout of {MaxChunkSendTimeoutMs} ms.");
        }
    }

    /// <summary>
    /// Works like WriteRequestAsync but uses the file transfer channel and writes directly to Link
    /// without the link guard.
    /// </summary>
    private async Task<Result> WriteFileChunkAsync(FileChannelData request, CancellationToken ct)
    {
        EnsureArg6.IsNotNull(request);
        byte[] requestBytes = request.ToByteArray();
        if (requestBytes.Length == 0)
        {
            return Result.Fail(MessageSizeWasNothingToSendFmt0);
        }

        byte[] tmsPacket = CommonFt.CreateTmsPacket(FileTransferChannel, requestBytes);

        LogProtoMessageSent(FileTransferChannel, request);

        if (!await Link.WriteAsync(tmsPacket.AsMemory(), ct))
        {
            return Result.Fail(FailedToWriteToTheDevice);
        }

        return Result.Ok();
    }

    /// <summary>
    /// Drains the file channel queue and searches it newest first for an ack with the same status
    /// as the negotiation response. If one is found, its device message and code are used;
    /// otherwise it falls back to a text for the status.
    /// </summary>
    private Result FormatFileUploadError(FileUploadResponse fileUpload)
    {
        EnsureArg6.IsNotNull(fileUpload);
        var expectedError = GetAllFileChannelResponses().Reverse().ToArray()
            .FirstOrDefault(fcr => fcr.Ack?.Status == fileUpload.Status);

        if (expectedError != null)
        {
            return Result.Fail(string.Format(DeviceReturnedErrorFmt0, $"{expectedError.Ack.ErrMsg} ({expectedError.Ack.Error})"));
        }

        return Result.Fail(string.Format(DeviceReturnedErrorFmt0, $"{GetFileStatusErrorMessage(fileUpload.Status)}."));
    }

    /// <summary>
    /// Maps four known file statuses to resource texts; any other status is shown by its enum name.
    /// </summary>
    private static string GetFileStatusErrorMessage(FileStatus fileStatus)
    {
        return fileStatus switch
        {
            FileStatus.Exists => DeviceFileStatus_FileExists,
            FileStatus.ErrNotFound => DeviceFileStatus_FileNotFound,
            FileStatus.Crc => DeviceFileStatus_CrcMismatch,
            FileStatus.ErrOom => DeviceFileStatus_OutOfMemory,
            _ => fileStatus.ToString(),
        };
    }
}
