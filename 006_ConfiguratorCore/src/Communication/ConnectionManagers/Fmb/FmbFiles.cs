/*
 * Implements file management for a device reached over an FMB link: uploading files and
 * certificates, downloading files chunk by chunk, deleting files, querying file info, the dump
 * directory structure and the certificate files present. Most operations follow one pattern. A
 * command is built with _commandFactory, written with _link.FmbWriteAsync, and the reply is read
 * with _internalCommands.AdvancedReadInternal and turned into a model by a parser. Each step is
 * chained through Result, so the first failure short-circuits the rest. Uploads run in two phases:
 * a notification command whose ACK yields a FileUploadInfo, then a packet loop that waits for an
 * ACK at intervals and resends packets the device reports with a CRC error. Most exchanges run
 * inside _linkGuard.RunAsync; DownloadFileFromPath calls the link directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Communication.Base.Interfaces;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Base.Converters;
using Configurator.Base.Functional;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Shared;
using Configurator.Shared.Asynchronous;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Commands.AdvancedCommands;
using Configurator.Shared.Communication.Models.FileManagement;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;
using Configurator.Shared.Helpers;
using Configurator.Shared.Helpers.Enums.FileManagement;
using Configurator.StaticResources;
using Configurator.Shared.Web;
using EnsureThat;
using JetBrains.Annotations;
using NLog;

namespace Configurator.Core.Communication.ConnectionManagers.Fmb;

/// <summary>
/// IFileManagement implementation for FMB devices. It holds no transfer state between calls, so
/// each operation builds its own commands and reads its own replies over the shared link.
/// </summary>
[UsedImplicitly]
internal class FmbFiles: IFileManagement
{
    /// <summary>
    /// Link used only for writing commands; every read goes through _internalCommands.
    /// </summary>
    private readonly IStpLink _link;
    /// <summary>
    /// Guard wrapped around most write/read exchanges. Each call to RunAsync covers one exchange
    /// or, for HandleFileDataSending, a whole packet loop.
    /// </summary>
    private readonly AsyncSemaphoreGuard _linkGuard;
    /// <summary>
    /// Builds AdvancedCommand instances from a CommandId and a payload. Its result is converted to
    /// a Result failing with an "invalid command" message.
    /// </summary>
    private readonly CommandFactory _commandFactory;
    /// <summary>
    /// Reads typed responses for a command and sends numbered upload packets, optionally waiting
    /// for their ACK/NACK.
    /// </summary>
    private readonly FmbInternalCommands _internalCommands;
    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

    public FmbFiles(IStpLink link, AsyncSemaphoreGuard linkGuard, CommandFactory commandFactory, FmbInternalCommands internalCommands)
    {
        _link = link;
        _linkGuard = linkGuard;
        _commandFactory = commandFactory;
        _internalCommands = internalCommands;
    }

    /// <inheritdoc />
    public async Task<Result> HandleFileDataSending(byte[] fileBytes,
        FileUploadInfo uploadInfo,
        CancellationToken ct)
    {
        // The whole packet loop runs as a single RunAsync call. An upload therefore holds the
        // guard once for the notification and once again for the data.
        return await _linkGuard.RunAsync(
            () => HandleFileDataSendingInternal(fileBytes,
                    uploadInfo,
                    ct),
            nameof(HandleFileDataSending));
    }

    /// <inheritdoc />
    public async Task<Result<DownloadChunk>> CaptureDump(int missingChunk,
        CancellationToken ct)
    {
        // Asks the device to send one download chunk again and returns that chunk parsed.
        Log.Debug(() => $"Repeating chunk: {missingChunk}.");

        // RESENDING PARAMS: N-th chunk number - 4byte integer, starts from 1 | 1
        var paramsBytes = new byte[5];
        // The payload is five bytes: a lead byte of 0x02, then the chunk number as a big-endian
        // 32-bit integer. For example, missingChunk 3 gives 02 00 00 00 03.
        paramsBytes[0] = 0x02;
        Buffer.BlockCopy(EndianBitConverter.Big.GetBytes(missingChunk), 0, paramsBytes, 1, 4);

        // The task is constructed but not started here; it is handed to RunAsync. Inside it, the
        // async chain is awaited with .Result: create command, write it, read a DataSend response,
        // parse it as a chunk.
        var captureDumpTask = new Task<Result<DownloadChunk>>(()
            => _commandFactory.CreateCommand(CommandId.Advanced, paramsBytes, timeout: 30000)
                .ToTaskResult(Resources.InvalidCommand)
                .OnSuccess(command => _link.FmbWriteAsync(command, ct)
                        .OnSuccess(()
                            => _internalCommands.AdvancedReadInternal(command,
                                    ResponseId.DataSend,
                                    ct)
                                .OnSuccess(response
                                    => new FileDownloadChunkParser(response)
                                        .GetValue())))
                .Result);
        return await _linkGuard.RunAsync(captureDumpTask,
            nameof(CaptureDump));
    }

    public async Task<Result<FileDumpStructure>> GetDumpFilesStructure(CancellationToken ct)
    {
        // GetFile with the GetDirParamters parameter set to 1 requests the directory layout rather
        // than a file.
        var fileManagement = new FileManagement(FileManagementCommand.GetFile,
            new FileManagementParameter[]
            {
                new(FileManagementRequestParameter.GetDirParamters,
                    FileManagementParameterValue<byte>.Create(1))
            });
        var getDumpStructCommandRes = _commandFactory.CreateCommand(CommandId.SendFileManagement,
                fileManagement.ToBytes())
            .ToResult(Resources.InvalidCommand);

        // The directory listing comes back as several responses. GetAdditionalResponses reads the
        // announced count of them inside one guarded call.
        var responsesRes = await _linkGuard.RunAsync(() => GetAdditionalResponses(
            getDumpStructCommandRes.Value,
            ResponseId.SendFileManagement,
            ct), nameof(GetDumpFilesStructure));

        if (responsesRes.IsFailure)
        {
            return Result.Fail<FileDumpStructure>(responsesRes.Error);
        }

        // The collected responses are parsed together into the dump structure.
        return new CaptureDumpParser(responsesRes.Value).GetValue();
    }

    /// <inheritdoc />
    public async Task<Result> DeleteFilesFromDevice(string path,
        CancellationToken ct)
    {
        // DeleteFile with the file's full path on the device as its only parameter.
        var fileManagement = new FileManagement(FileManagementCommand.DeleteFile,
            new FileManagementParameter[]
            {
                new(FileManagementRequestParameter.FullFilePath,
                    FileManagementParameterValue<string>.Create(path))
            });
        var deleteCommandRes = _commandFactory.CreateCommand(CommandId.SendFileManagement,
                fileManagement.ToBytes())
            .ToResult(Resources.InvalidCommand);

        // The ACK's return code decides: a file the device did not delete is a failure.
        Log.Info("Parsing ACK to delete request");
        // Writes the delete command, then reads the SendFileManagementAck response for it, all
        // inside one guarded task.
        var responseAckTask = new Task<Result<AdvancedResponse>>(()
            => _link
                .FmbWriteAsync(deleteCommandRes.Value, ct)
                .OnSuccess(()
                    => _internalCommands
                        .AdvancedReadInternal(deleteCommandRes.Value,
                            ResponseId.SendFileManagementAck,
                            ct))
                .Result);
        var ackRes = await _linkGuard.RunAsync(responseAckTask, nameof(DeleteFilesFromDevice));

        // The parser turns the ACK into the final Result. A transport success can still fail here
        // if the ACK reports the file was not deleted.
        return ackRes.OnSuccess(response => new FileDeleteAckParser(response).GetValue());
    }

    /// <inheritdoc />
    public async Task<Result<IDownloadItem>> DownloadFileFromPath(
        string filePath,
        FileChunkTransferStatusDelegate fileChunkTransferStatusDelegate,
        bool shouldReceiveAdditionalResponses = false,
        CancellationToken ct = default)
    {
        // Requests a file by its full device path. The long 240000 timeout is applied to this
        // command, and the same command object is used for every chunk read below.
        var fileManagement = new FileManagement(FileManagementCommand.GetFile,
            new FileManagementParameter[]
            {
                new(FileManagementRequestParameter.FullFilePath,
                    FileManagementParameterValue<string>.Create(filePath))
            });
        var downloadCommandRes = _commandFactory.CreateCommand(CommandId.SendFileManagement,
                fileManagement.ToBytes(),
                timeout: 240000)
            .ToResult("Invalid command");

        if (downloadCommandRes.IsFailure)
        {
            return Result.Fail<IDownloadItem>(downloadCommandRes.Error);
        }

        var downloadCommand = downloadCommandRes.Value;
        // Sends the request and collects the ACK. That ACK yields a builder that knows how many
        // chunks to expect.
        var downloadItemBuilderRes = await GetDownloadItem(downloadCommand, shouldReceiveAdditionalResponses, ct)
            .ConfigureAwait(continueOnCapturedContext: false);

        if (downloadItemBuilderRes.IsFailure)
        {
            return Result.Fail<IDownloadItem>(downloadItemBuilderRes.Error);
        }

        var downloadItemBuilder = downloadItemBuilderRes.Value;

        Log.Info($"Waiting for {downloadItemBuilder.ExpectedChunkCount} chunks");
        // Reads exactly ExpectedChunkCount DataSend responses in order. Any failed or cancelled
        // read discards the chunks gathered so far.
        for (var i = 0; i < downloadItemBuilder.ExpectedChunkCount; i++)
        {
            if (ct.IsCancellationRequested)
            {
                return Result.Fail<IDownloadItem>("Capture dump canceled");
            }

            // Progress is reported 1-based before each read. For example, with 3 chunks the
            // delegate sees (1,3), (2,3), (3,3).
            if (fileChunkTransferStatusDelegate != null)
            {
                await fileChunkTransferStatusDelegate(new FileChunkTransferStatus(i + 1, (int)downloadItemBuilder.ExpectedChunkCount), ct);
            }

            Log.Debug(() => $"Reading chunk: {i}.");
            var chunkResponse = await _internalCommands.AdvancedReadInternal(downloadCommand,
                    ResponseId.DataSend,
                    ct)
                .OnSuccess(response
                    => new FileDownloadChunkParser(response)
                        .GetValue())
                .ConfigureAwait(continueOnCapturedContext: false);

            if (chunkResponse.IsFailure)
            {
                return Result.Fail<IDownloadItem>(chunkResponse.Error);
            }

            downloadItemBuilder.AddChunk(chunkResponse.Value);
        }

        // The builder itself is returned as the download item once all chunks are added.
        return Result.Ok<IDownloadItem>(downloadItemBuilder);
    }

    /// <inheritdoc />
    public async Task<Result> UploadFileToDeviceAsync(
        Stream fileStream,
        string fileInDevicePath,
        bool isCertificate,
        CancellationToken ct)
    {
        // Both arguments are checked before any device traffic; a null stream or an empty path
        // throws instead of returning a failed Result.
        EnsureArg6.IsNotNull(fileStream, null, nameof(fileStream));
        EnsureArg6.IsNotNullOrEmpty(fileInDevicePath, null, nameof(fileInDevicePath));


        // Certificates go through a text-based path with a fixed 512-byte chunk size. Other files
        // are sent as raw bytes using parameters from UploadFileUtils.
        var uploadRes = isCertificate
            ? await UploadCertificateFileToDeviceAsync(fileStream, fileInDevicePath, ct)
            : await UploadFileToDeviceAsync(fileStream, fileInDevicePath, ct);

        return uploadRes;
    }

    /// <inheritdoc />
    public async Task<Result> SendDownloadCompletedAck(bool isSuccess, CancellationToken ct)
    {
        // One payload byte tells the device the download result: 0x00 when isSuccess, otherwise
        // 0x03. Only the write is performed; no reply is read.
        var resultTask = new Task<Result>(()
            => _commandFactory.CreateCommand(CommandId.Advanced,
                    new byte[]
                    {
                        isSuccess
                            ? (byte)0x00
                            : (byte)0x03
                    })
                .ToTaskResult(Resources.InvalidCommand)
                .OnSuccess(command => _link.FmbWriteAsync(command, ct))
                .Result);
        return await _linkGuard.RunAsync(resultTask, nameof(SendDownloadCompletedAck));
    }

    /// <summary>
    /// Sends fileBytes as packets numbered 1 to ExpectedDataPackets. Each packet holds
    /// PayloadChunkSize bytes, except the last, which holds what remains.
    /// </summary>
    private async Task<Result> HandleFileDataSendingInternal(byte[] fileBytes,
        FileUploadInfo uploadInfo,
        CancellationToken cancellationToken)
    {
        var offset = 0;

        // Zero means no intermediate ACKs. The interval then becomes the packet count, so only the
        // last packet waits for an ACK.
        var packetsBeforeAck = uploadInfo.NumberOfPacketsBeforeAck != 0
            ? uploadInfo.NumberOfPacketsBeforeAck
            : uploadInfo.ExpectedDataPackets;

        for (var packetNumber = 1; packetNumber <= uploadInfo.ExpectedDataPackets; packetNumber++)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return Result.Fail(Resources.FileUploadingWasCancelled);
            }

            // Packet numbers are converted to network (big-endian) byte order before they reach
            // SendPacketToDevice or HandleUploadingAck.
            var packetNumberHtoN = IPAddress.HostToNetworkOrder(packetNumber);


            // A packet that is neither the last nor a multiple of packetsBeforeAck is sent without
            // waiting. For example, with 10 packets and an interval of 4, packets 4, 8 and 10 wait
            // for an ACK.
            if (packetNumber != uploadInfo.ExpectedDataPackets && packetNumber % packetsBeforeAck != 0)
            {
                var bytesToTake = DetermineBytesToTake(fileBytes.Length, offset, uploadInfo.PayloadChunkSize);
                var result = await _internalCommands.SendPacketToDevice(packetNumberHtoN,
                        fileBytes.Skip(offset).Take(bytesToTake).ToArray(), cancellationToken)
                    .ConfigureAwait(continueOnCapturedContext: false);

                if (result.IsFailure)
                {
                    return result;
                }
            }
            else
            {
                var handleUploadingAck = await
                    HandleUploadingAck(fileBytes, uploadInfo, packetNumberHtoN, offset, cancellationToken)
                        .ConfigureAwait(continueOnCapturedContext: false);

                if (handleUploadingAck.IsFailure)
                {
                    return handleUploadingAck;
                }
            }

            // The offset advances by a full chunk even after a CRC resend, because a resend is
            // sent from its own computed position. For example, 1300 bytes with a 512-byte chunk
            // size give offsets 0, 512 and 1024.
            offset += uploadInfo.PayloadChunkSize;
        }

        return Result.Ok();
    }

    /// <summary>
    /// Writes the command and reads expectedResponseId, which states how many further responses
    /// follow. It then reads that many responses with the overload that takes no response id.
    /// </summary>
    private async Task<Result<List<AdvancedResponse>>> GetAdditionalResponses(
        AdvancedCommand command,
        ResponseId expectedResponseId,
        CancellationToken cancellationToken)
    {
        var additionalResponsesRes = await _link.FmbWriteAsync(command, cancellationToken)
            .OnSuccess(()
                => _internalCommands.AdvancedReadInternal(command, expectedResponseId, cancellationToken))
            .OnSuccess(x
                => x.ToAdditionalResponsesCount(expectedResponseId))
            .ConfigureAwait(continueOnCapturedContext: false);

        if (additionalResponsesRes.IsFailure)
        {
            return Result.Fail<List<AdvancedResponse>>(additionalResponsesRes.Error);
        }

        var responsesCount = additionalResponsesRes.Value;
        var responses = new List<AdvancedResponse>(responsesCount);
        Log.Debug(() => $"Expected packets: {responsesCount}.");

        // A failed read is dropped rather than returned. The list can therefore hold fewer entries
        // than responsesCount while the method still succeeds.
        for (int i = 0; i < responsesCount; i++)
        {
            var responseRes = await _internalCommands.AdvancedReadInternal(command, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

            if (responseRes.IsSuccess)
            {
                responses.Add(responseRes.Value);
            }
        }

        return Result.Ok(responses);
    }

    // Collect responses (packets count, chunk count,...)
    private async Task<Result<DownloadItemBuilder>> GetDownloadItem(
        AdvancedCommand downloadCommand,
        bool shouldReceiveAdditionalResponses,
        CancellationToken cancellationToken)
    {
        // Without additional responses, the ACK to the download command is itself parsed into the
        // builder.
        if (!shouldReceiveAdditionalResponses)
        {
            return await _link.FmbWriteAsync(downloadCommand, cancellationToken)
                .OnSuccess(()
                    => _internalCommands.AdvancedReadInternal(downloadCommand, ResponseId.SendFileManagementAck,
                        cancellationToken))
                .OnSuccess(response
                    => new FileDownloadAckParser(response).GetValue())
                .ConfigureAwait(continueOnCapturedContext: false);
        }

        var additionalResponsesRes =
            await GetAdditionalResponses(downloadCommand, ResponseId.SendFileManagementAck, cancellationToken)
                .ConfigureAwait(continueOnCapturedContext: false);

        if (additionalResponsesRes.IsFailure)
        {
            return Result.Fail<DownloadItemBuilder>(additionalResponsesRes.Error);
        }

        var additionalResponses = additionalResponsesRes.Value;
        // In the other mode, exactly one additional response must arrive. Zero responses,
        // including reads that were dropped, fail just as more than one does.
        if (additionalResponses is not { Count: 1 })
        {
            return Result.Fail<DownloadItemBuilder>("Additional responses to download command are either null or there are more of those than exepcted");
        }

        return new FileDownloadAckParser(additionalResponses[0]).GetValue();
    }

    /// <summary>
    /// Sends the packet at offset and waits for the device's ACK/NACK. It then maps the ReturnCode
    /// to success, a resend or a failure.
    /// </summary>
    private async Task<Result> HandleUploadingAck(
        byte[] fileBytes,
        FileUploadInfo uploadInfo,
        int packetNumber,
        int offset,
        CancellationToken cancellationToken)
    {
        Log.Info("Handling uploading ACK from device");
        // Takes the same slice as the no-ACK branch of the loop: at most PayloadChunkSize bytes
        // starting at offset.
        var bytesToTake = DetermineBytesToTake(fileBytes.Length, offset, uploadInfo.PayloadChunkSize);
        var currentFilePacket = new byte[bytesToTake];
        Array.Copy(fileBytes, offset, currentFilePacket, destinationIndex: 0, bytesToTake);

        var fileDataAckNackInfoRes = await _internalCommands.SendPacketToDevice(packetNumber, currentFilePacket,
                cancellationToken,
                expectingAck: true)
            .ConfigureAwait(continueOnCapturedContext: false);

        if (fileDataAckNackInfoRes.IsFailure)
        {
            return Result.Fail(fileDataAckNackInfoRes.Error);
        }

        var fileDataAckNackInfo = fileDataAckNackInfoRes.Value;

        switch (fileDataAckNackInfo.ReturnCode)
        {
            case (byte)FileDataUploadingResult.Success:
                return Result.Ok();
            case (byte)FileDataUploadingResult.Finished:
                return Result.Ok();
            // On a CRC error the device names the packet to send again, and only that packet is
            // resent. The resend's own ACK/NACK content is not inspected; only its Result success
            // is checked.
            case (byte)FileDataUploadingResult.CrcError:
                var resendResult = await ResendRequestedPacket(
                        fileBytes,
                        uploadInfo.PayloadChunkSize,
                        fileDataAckNackInfo.PacketNumberToResend,
                        cancellationToken)
                    .ConfigureAwait(continueOnCapturedContext: false);

                return resendResult.IsSuccess
                    ? Result.Ok()
                    : Result.Fail(resendResult.Error);
            // DATA_ERROR ends the upload as a failure with no retry.
            case (byte)FileDataUploadingResult.DataError:
                return Result.Fail(
                    "Device returned DATA_ERROR as file data ACK/NACK. Uploading is finished, however, unsuccessfully");
            default:
                return Result.Fail(
                    $"Device returned unexpected code as file data ACK/NACK. Code number: {fileDataAckNackInfo.ReturnCode}");
        }
    }

    /// <inheritdoc />
    public async Task<Result<DeviceFileInfo>> RequestFileInfo(string filePath,
        CancellationToken ct)
    {
        // FileInfo request for one full device path. Its ACK is parsed into a DeviceFileInfo.
        var fileManagement = new FileManagement(FileManagementCommand.FileInfo,
            new FileManagementParameter[]
            {
                new(FileManagementRequestParameter.FullFilePath,
                    FileManagementParameterValue<string>.Create(filePath))
            });
        var requestFileInfoCommandRes = _commandFactory.CreateCommand(CommandId.SendFileManagement,
                fileManagement.ToBytes())
            .ToResult(Resources.InvalidCommand);

        Log.Info("Parsing device ACK to file uploading");

        var parsingTask = new Task<Result<DeviceFileInfo>>(()
            => _link
                .FmbWriteAsync(requestFileInfoCommandRes.Value, ct)
                .OnSuccess(()
                    => _internalCommands
                        .AdvancedReadInternal(requestFileInfoCommandRes.Value,
                            ResponseId.SendFileManagementAck,
                            ct))
                .OnSuccess(response
                    => new FileInfoParser(response).GetValue())
                .Result);

        var fileInfoRes = await _linkGuard.RunAsync(parsingTask, nameof(RequestFileInfo));

        if (fileInfoRes.IsFailure)
        {
            return Result.Fail<DeviceFileInfo>(fileInfoRes.Error);
        }

        // FileName is overwritten with the last segment of the requested path. For example,
        // "/certs/ca.crt" becomes "ca.crt".
        fileInfoRes.Value.FileName = Path.GetFileName(filePath);

        return Result.Ok(fileInfoRes.Value);
    }

    public Task<Result<List<CertificateFileInfo>>> ListExistingCertificateFiles(CancellationToken ct)
    {
        return ListExistingCertificateFilesInternalAsync(ct);
    }

    /// <summary>
    /// Queries each certificate slot in turn and returns the files present, in slot order: server
    /// CA, client CA, then server CRL.
    /// </summary>
    private async Task<Result<List<CertificateFileInfo>>> ListExistingCertificateFilesInternalAsync(
        CancellationToken ct)
    {
        // 2 = Server CA, 3 = Client CA, 4 = Server CRL
        var certificateFileTypes = new[]
        {
            FileManagementRequestParameterDownloadValue.ServerFile,
            FileManagementRequestParameterDownloadValue.ClientFile,
            FileManagementRequestParameterDownloadValue.ServerCrlFile
        };

        var existingCertificateFilesInDevice =
            new List<CertificateFileInfo>();

        foreach (var certificateFileType in certificateFileTypes)
        {
            if (ct.IsCancellationRequested)
            {
                return Result.Fail<List<CertificateFileInfo>>(Resources.OperationWasCancelled);
            }

            // Each slot has its own download request. The device's ACK to it is parsed as the path
            // of the file stored in that slot.
            var downloadRequestParameters =
                CertificatesUtils.GenerateDownloadRequestParameters(certificateFileType);
            var downloadCommandRes = _commandFactory.CreateCommand(CommandId.SendFileManagement,
                    downloadRequestParameters.ToBytes())
                .ToResult(Resources.InvalidCommand);

            if (downloadCommandRes.IsFailure)
            {
                return Result.Fail<List<CertificateFileInfo>>(downloadCommandRes.Error);
            }

            var filePathStringRes = await _linkGuard.RunAsync(()
                    => _link.FmbWriteAsync(downloadCommandRes.Value, ct)
                        .OnSuccess(()
                            => _internalCommands.AdvancedReadInternal(
                                downloadCommandRes.Value,
                                ResponseId.SendFileManagementAck,
                                ct))
                        .OnSuccess(response
                            => new CertificateExistanceInDeviceParser(response)
                                .GetValue()),
                nameof(ListExistingCertificateFilesInternalAsync));

            if (filePathStringRes.IsFailure)
            {
                return Result.Fail<List<CertificateFileInfo>>(filePathStringRes.Error);
            }

            var downloadRequestPath = filePathStringRes.Value;

            // A null or empty path means the slot holds no file; the slot is skipped rather than
            // treated as an error.
            if (string.IsNullOrEmpty(downloadRequestPath))
            {
                continue;
            }

            // Request file info
            var certificateFileInfoRes = await RequestFileInfo(downloadRequestPath, ct);
            if (certificateFileInfoRes.IsFailure)
            {
                return Result.Fail<List<CertificateFileInfo>>(certificateFileInfoRes.Error);
            }

            var certificateFileInfo = certificateFileInfoRes.Value;

            existingCertificateFilesInDevice.Add(new CertificateFileInfo(downloadRequestPath,
                certificateFileInfo.FileName,
                certificateFileType,
                certificateFileInfo.TimeStamp,
                certificateFileInfo.FileSize));
        }

        return Result.Ok(existingCertificateFilesInDevice);
    }

    // Resend packet number that device has requested (resend after CRC check)
    private Task<Result<FileDataAckNackInfo>> ResendRequestedPacket(byte[] fileBytes,
        int chunkSize,
        int packetId,
        CancellationToken ct)
    {
        // Rebuilds a packet from its 1-based id and sends it again without waiting for an ACK.
        Log.Info($"Resending packet number {packetId}");
        // The start offset is chunkSize × (packetId − 1). For example, chunk size 512 and packet 3
        // start at byte 1024.
        var startingPosition = chunkSize * (packetId - 1);
        var bytesToTake = DetermineBytesToTake(fileBytes.Length, startingPosition, chunkSize);
        var currentFilePartialData = new byte[bytesToTake];
        Array.Copy(fileBytes, startingPosition, currentFilePartialData, destinationIndex: 0, bytesToTake);

        // packetId arrives from the device in host order and is converted to network order,
        // matching the numbering used in the main loop.
        return _internalCommands.SendPacketToDevice(IPAddress.HostToNetworkOrder(packetId), currentFilePartialData, ct);
    }

    private async Task<Result> UploadFileToDeviceAsync(Stream fileStream,
        string fileInDevicePath,
        CancellationToken ct)
    {
        if (ct.IsCancellationRequested)
        {
            return Result.Fail(Resources.FileUploadCancelled);
        }

        Log.Info($"Notifying device that file will be uploaded to \'" + fileInDevicePath + "\'");

        // Disposing the BinaryReader at the end of the method also disposes fileStream. ReadBytes
        // reads from the stream's current position up to Length bytes.
        using var binaryReader = new BinaryReader(fileStream);
        var file = binaryReader.ReadBytes((int)fileStream.Length);
        // The notification carries the file size and contents. The device's ACK provides the
        // upload parameters used by HandleFileDataSending.
        var notificationRes = await NotifyDeviceWithUploadingFile(Convert.ToUInt32(fileStream.Length),
            file,
            fileInDevicePath,
            ct);

        if (notificationRes.IsFailure)
        {
            return Result.Fail(notificationRes.Error);
        }

        Log.Info($"Uploading file to \'" + fileInDevicePath + "\'");
        var uploadDataRes = await HandleFileDataSending(file, notificationRes.Value, ct);

        if (uploadDataRes.IsFailure)
        {
            return uploadDataRes;
        }

        Log.Info("File " + fileInDevicePath + " was successfully uploaded");
        return Result.Ok();
    }

    private async Task<Result> UploadCertificateFileToDeviceAsync(Stream stream,
        string fileName,
        CancellationToken ct)
    {
        // The stream is rewound before reading, so any earlier reads by the caller do not shorten
        // the certificate. The StreamReader disposes the stream when the method exits.
        EnsureArg6.IsNotNull(stream, null, nameof(stream));

        if (ct.IsCancellationRequested)
        {
            return Result.Fail("Certificate uploading cancelled. \'" + fileName + "\' was not uploaded.");
        }

        Log.Info("Notifying device that certificate file will be uploaded. File: \'" + fileName + "\'");

        // Set to the beginning of the stream
        stream.Seek(offset: 0, SeekOrigin.Begin);

        using var streamReader = new StreamReader(stream);
        var fileContent = await streamReader.ReadToEndAsync(ct);
        var notificationRes =
            await NotifyDeviceWithUploadingCertificateAsync(fileContent, fileName, ct);

        if (notificationRes.IsFailure)
        {
            return Result.Fail(notificationRes.Error);
        }

        Log.Info("Uploading certificate file \'" + fileName + "\'");
        // The text read above is sent as ASCII bytes; these bytes, not the stream's raw bytes, are
        // what get packetised.
        var uploadRes = await HandleFileDataSending(
            Encoding.ASCII.GetBytes(fileContent),
            notificationRes.Value,
            ct);

        if (uploadRes.IsFailure)
        {
            return uploadRes;
        }

        Log.Info("File \'" + fileName + "\' was successfully uploaded");
        return Result.Ok();
    }

    /// <summary>
    /// Builds the certificate upload notification and sends it. On a positive ACK it returns the
    /// packet count and chunk size computed locally, together with the byte parsed from the ACK.
    /// </summary>
    private async Task<Result<FileUploadInfo>> NotifyDeviceWithUploadingCertificateAsync(string fileContent,
        string fileName,
        CancellationToken ct)
    {
        // Device installs only data that is divisible by 512 bytes
        // All other bytes are dropped and remains in the buffer
        var commandParametersMaybe =
            CertificatesUtils.GenerateUploadNotificationParameters(fileContent, fileName,
                chunkSize: 512);
        // Parameter generation can fail before any traffic, and its error is passed through
        // unchanged.
        if (commandParametersMaybe.IsFailure)
        {
            return Result.Fail<FileUploadInfo>(commandParametersMaybe.Error);
        }

        var commandParametersInfoValue = commandParametersMaybe.Value;
        var uploadNotificationCommandRes = _commandFactory.CreateCommand(CommandId.SendFileManagement,
                commandParametersInfoValue.CommandParameters.ToBytes())
            .ToResult(Resources.InvalidCommand);

        Log.Info("Parsing device ACK to certificate file uploading");

        const ResponseId responseId = ResponseId.SendFileManagementAck;
        // This exchange is guarded with a lambda and no operation name, unlike the other RunAsync
        // calls in the class.
        var sendFileManagementAckRes = await _linkGuard.RunAsync(() => _link.FmbWriteAsync(uploadNotificationCommandRes.Value, ct)
            .OnSuccess(()
                => _internalCommands
                    .AdvancedReadInternal(uploadNotificationCommandRes.Value, responseId, ct))
            .OnSuccess(response
                => new UploadParser(response).GetValue()));

        if (sendFileManagementAckRes.IsFailure)
        {
            return Result.Fail<FileUploadInfo>(sendFileManagementAckRes.Error);
        }

        Log.Info("ACK was successfully parsed");
        return Result.Ok(new FileUploadInfo(commandParametersInfoValue.ExpectedDataPackets,
            commandParametersInfoValue.PayloadChunkSize, sendFileManagementAckRes.Value));
    }

    /// <summary>
    /// Notifies the device of a plain file upload: size, contents and target path. It then combines
    /// the computed packet layout with the ACK byte into a FileUploadInfo.
    /// </summary>
    private async Task<Result<FileUploadInfo>> NotifyDeviceWithUploadingFile(uint fileSize,
        byte[] file,
        string filePathInDevice,
        CancellationToken ct)
    {
        var commandParametersMaybe =
            UploadFileUtils.GenerateUploadNotificationParameters(fileSize, file, filePathInDevice);
        if (commandParametersMaybe.IsFailure)
        {
            return Result.Fail<FileUploadInfo>(commandParametersMaybe.Error);
        }

        var commandParametersInfoValue = commandParametersMaybe.Value;
        var uploadNotificationCommandRes = _commandFactory.CreateCommand(CommandId.SendFileManagement,
                commandParametersInfoValue.CommandParameters.ToBytes())
            .ToResult("Invalid command");

        Log.Info("Parsing device ACK to file uploading");

        const ResponseId responseId = ResponseId.SendFileManagementAck;
        // UploadParser reduces the ACK to a single byte, which becomes the third argument of
        // FileUploadInfo.
        var sentAckParsingTask = new Task<Result<byte>>(()
            => _link
                .FmbWriteAsync(uploadNotificationCommandRes.Value, ct)
                .OnSuccess(()
                    => _internalCommands
                        .AdvancedReadInternal(uploadNotificationCommandRes.Value,
                            responseId,
                            ct))
                .OnSuccess(response
                    => new UploadParser(response).GetValue())
                .Result);

        var sendFileManagementAckRes = await _linkGuard.RunAsync(sentAckParsingTask, nameof(NotifyDeviceWithUploadingFile));

        if (sendFileManagementAckRes.IsFailure)
        {
            return Result.Fail<FileUploadInfo>(sendFileManagementAckRes.Error);
        }

        Log.Info("ACK was successfully parsed");
        return Result.Ok(new FileUploadInfo(commandParametersInfoValue.ExpectedDataPackets,
            commandParametersInfoValue.PayloadChunkSize, sendFileManagementAckRes.Value));
    }

    /// <summary>
    /// Returns min(remaining, chunkSize). For example, length 1300, offset 1024 and chunk 512 give
    /// 276, the size of the last packet.
    /// </summary>
    private static int DetermineBytesToTake(int dataLength, int currentOffset, int chunkSize)
    {
        var remainingBytes = dataLength - currentOffset;
        return remainingBytes <= chunkSize ? remainingBytes : chunkSize;
    }
}
