/*
 * Sends advanced commands to an FMB device over an STP link and reads back their replies, carrying
 * every step in Result values so that a failure at one stage skips the stages after it. The public
 * command methods build a command from a CommandId through the command factory, write it with
 * FmbWriteAsync and then call AdvancedReadInternal. AdvancedReadInternal reads with a timeout,
 * converts the raw response for the expected response ids and rejects replies that fail their
 * validity check. Other methods reshape that reply into just its payload, a file data ack/nack, or
 * a single status parameter value. The link, factory and default timeout are fixed at construction
 * and shared by all calls.
 */
using Communication.Base.Interfaces;
using Configurator.Base.Communication;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Base.Converters;
using Configurator.Base.Functional;
using Configurator.Base.Utils;
using Configurator.Logging.Base;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Commands;
using Configurator.Shared.Communication.Commands.AdvancedCommands;
using Configurator.Shared.Communication.Models.FileManagement;
using Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Helpers.Enums;
using Configurator.Shared.Web;
using Configurator.StaticResources;

using FileDataAckNackInfo = Configurator.Shared.Communication.Models.FileManagement.FileDataAckNackInfo;

namespace Configurator.Core.Communication.ConnectionManagers.Fmb
{
    internal class FmbInternalCommands
    {
        private readonly ILogger _logger;
        private readonly IStpLink _link;
        private readonly CommandFactory _commandFactory;
        /// <summary>
        /// Default read timeout, used whenever a command's TimeoutOverride is not positive.
        /// </summary>
        private readonly int _timeout;

        public FmbInternalCommands(IStpLink link, CommandFactory commandFactory, ILoggerFactory loggerFactory, int timeout)
        {
            _link = link;
            _commandFactory = commandFactory;
            _timeout = timeout;
            _logger = loggerFactory.GetLogger<FmbInternalCommands>(this);
        }

        public Task<Result<AdvancedResponse>> AdvancedReadInternal(AdvancedCommand command, CancellationToken cancellationToken)
        {
            // Uses the command's own ExpectedResponseId as the single accepted response id.
            return AdvancedReadInternal(command, command.ExpectedResponseId, cancellationToken);
        }

        public Task<Result<AdvancedResponse>> AdvancedReadInternal(AdvancedCommand command, ResponseId expected, CancellationToken cancellationToken)
        {
            return AdvancedReadInternal(command, [expected], cancellationToken);
        }

        public async Task<Result<AdvancedResponse>> AdvancedReadInternal(AdvancedCommand command, ResponseId[] expected, CancellationToken cancellationToken)
        {
            // Only a positive override wins: a TimeoutOverride of 0 with _timeout 5000 reads with
            // 5000, while an override of 200 reads with 200.
            var timeout = command.TimeoutOverride > 0 ? command.TimeoutOverride : _timeout;
            // Reads expected[0], so the array must not be empty; any other id list is joined with
            // commas, so ids A and B appear as "A,B" in the message.
            string errorMessage = (expected[0] == ResponseId.GetRecords) ? Resources.FailedToReadRecords : string.Format(Resources.FailedToGetFmt0, string.Join(",", expected));
            // The read runs under the timeout and becomes a Result carrying errorMessage on
            // failure; it is then converted against the expected ids, and a reply whose IsValid is
            // false fails with the CRC message.
            var result = await ResultTimeoutExtension.ExecuteWithTimeout<Response>(token => _link.ReadAsync(command.ProtocolId, command.RequestId, token), timeout, cancellationToken)
                .ToResult(errorMessage)
                .OnSuccess(response => response.ToAdvancedResponse(expected))
            .OnSuccess(advancedResponse => advancedResponse.IsValid
                ? Result.Ok(advancedResponse)
                : Result.Fail<AdvancedResponse>(Resources.CrcFailed));
            if (result.IsSuccess)
            {
                // Logs a hex dump of the whole received binary, only for successful reads.
                _logger.Trace(() => $"Received STP response: {result.Value!.Binary.ToHexString()}");
            }

            return result;
        }

        public async Task<Result> ExecuteAdvancedCommand(AdvancedCommand command, CancellationToken cancellationToken)
        {
            // The read happens only if the write succeeds; the reply content is not handed back,
            // so callers learn only success or failure.
            return await _link.FmbWriteAsync(command, cancellationToken)
                .OnSuccess(async () => await AdvancedReadInternal(command, cancellationToken));
        }

        public async Task<Result> ExecuteAdvancedCommand(CommandId commandId, CancellationToken cancellationToken, int timeoutOverride = 0)
        {
            // An unknown command id fails with the formatted unsupported-command message before
            // anything is written to the link.
            return await _commandFactory.CreateCommand(commandId, timeoutOverride)
                .ToTaskResult(string.Format(Resources.UnknownOrNotSupportedCommandFmt0, commandId))
                .OnSuccess(async command => await _link.FmbWriteAsync(command, cancellationToken)
                    .OnSuccess(() => AdvancedReadInternal(command, cancellationToken)));
        }

        public async Task<Result> ExecuteAdvancedCommandWithDelayBeforeRead(CommandId commandId, int delayBeforeReadMs, CancellationToken cancellationToken, int timeoutOverride = 0)
        {
            return await _commandFactory.CreateCommand(commandId, timeoutOverride)
                .ToTaskResult(string.Format(Resources.UnknownOrNotSupportedCommandFmt0, commandId))
                .OnSuccess(async command => await _link.FmbWriteAsync(command, cancellationToken)
                    .OnSuccess(async () =>
                    {
                        // The pause runs after a successful write and before the read, so the read
                        // timeout only starts once the delay has passed; cancelling during the
                        // delay throws from Task.Delay instead of returning a failed Result.
                        await Task.Delay(delayBeforeReadMs, cancellationToken);
                        return Result.Ok();
                    })
                    .OnSuccess(() => AdvancedReadInternal(command, cancellationToken)));
        }

        public async Task<Result> ExecuteAdvancedCommand(CommandId commandId, byte[] payloadBytes, CancellationToken cancellationToken)
        {
            // Same write-then-read flow, but the command is built with a payload and no timeout
            // override, so the default timeout applies.
            return await _commandFactory.CreateCommand(commandId, payloadBytes)
                .ToTaskResult(string.Format(Resources.UnknownOrNotSupportedCommandFmt0, commandId))
                .OnSuccess(async command => await _link.FmbWriteAsync(command, cancellationToken)
                    .OnSuccess(() => AdvancedReadInternal(command, cancellationToken)));
        }

        public async Task<Result<byte[]>> ExecuteAdvancedCommandGetPayload(CommandId commandId, CancellationToken cancellationToken, int timeoutOverride = 0)
        {
            var result = await _commandFactory.CreateCommand(commandId, timeoutOverride)
                .ToTaskResult(string.Format(Resources.UnknownOrNotSupportedCommandFmt0, commandId))
                .OnSuccess(async command => await _link.FmbWriteAsync(command, cancellationToken)
                    .OnSuccess(() => AdvancedReadInternal(command, cancellationToken)));
            // Only the reply's Payload bytes are returned; the rest of the AdvancedResponse is
            // dropped.
            return result.IsSuccess
                ? Result.Ok(result.Value.Payload)
                : Result.Fail<byte[]>(result.Error!);
        }
        public async Task<Result<byte[]>> ExecuteAdvancedCommandWithPayload(CommandId commandId, byte[] payload, CancellationToken cancellationToken, int timeoutOverride = 0)
        {
            // Like ExecuteAdvancedCommandGetPayload, but the command is created with the supplied
            // payload.
            var result = await _commandFactory.CreateCommand(commandId, payload, timeoutOverride)
                .ToTaskResult(string.Format(Resources.UnknownOrNotSupportedCommandFmt0, commandId))
                .OnSuccess(async command => await _link.FmbWriteAsync(command, cancellationToken)
                    .OnSuccess(() => AdvancedReadInternal(command, cancellationToken)));
            return result.IsSuccess
                ? Result.Ok(result.Value.Payload)
                : Result.Fail<byte[]>(result.Error!);
        }
        public async Task<Result<AdvancedResponse>> ExecuteAdvancedCommandWithResponse(CommandId commandId, byte[] payloadBytes, CancellationToken cancellationToken)
        {
            // Passes a timeout override of 0, which makes AdvancedReadInternal use the default
            // timeout.
            return await ExecuteAdvancedCommandWithResponse(commandId, payloadBytes, 0, cancellationToken);
        }

        public async Task<Result<AdvancedResponse>> ExecuteAdvancedCommandWithResponse(CommandId commandId, byte[] payloadBytes, int timeoutOverride, CancellationToken cancellationToken)
        {
            return await _commandFactory.CreateCommand(commandId, payloadBytes, timeoutOverride)
                .ToTaskResult(string.Format(Resources.UnknownOrNotSupportedCommandFmt0, commandId))
                .OnSuccess(async command => await _link.FmbWriteAsync(command, cancellationToken)
                    .OnSuccess(() => AdvancedReadInternal(command, cancellationToken)));
        }

        public async Task<Result<FileDataAckNackInfo>> SendPacketToDevice(int currentPacket, byte[] data, CancellationToken cancellationToken, bool expectingAck = false)
        {
            // BitConverter uses the machine's byte order, so on a little-endian host packet 1 with
            // 3 data bytes becomes the 7-byte stream 01 00 00 00 followed by the data.
            var packetNumber = BitConverter.GetBytes(currentPacket);
            var byteStream = new byte[packetNumber.Length + data.Length];
            Buffer.BlockCopy(packetNumber, 0, byteStream, 0, packetNumber.Length);
            Buffer.BlockCopy(data, 0, byteStream, packetNumber.Length, data.Length);
            if (expectingAck)
            {
                // With an ack expected, the device reply is parsed into a FileDataAckNackInfo by
                // the file data packet parser.
                return await ExecuteAdvancedCommandWithResponse(CommandId.WriteFileData, byteStream, cancellationToken)
                    .OnSuccess(advancedResponse => new FileDataAckNackPacketParser(advancedResponse).GetValue()).ConfigureAwait(false);
            }

            // Without an ack, nothing is read back, and success is reported as
            // FileDataAckNackInfo(0, 0).
            var result = await ExecuteAdvancedCommandWithoutReading(CommandId.WriteFileData, byteStream, cancellationToken).ConfigureAwait(false);
            return result.IsSuccess ? Result.Ok(new FileDataAckNackInfo(0, 0)) : Result.Fail<FileDataAckNackInfo>(result.Error!);
        }

        public Task<Result<ResponseValueT<uint, StatusData>>> GetSingleStatusParameterData(DeviceStatusParameterId parameterId, CancellationToken cancellationToken)
        {
            return GetSingleStatusParameterData((ushort)parameterId, cancellationToken);
        }

        public async Task<Result<ResponseValueT<uint, StatusData>>> GetSingleStatusParameterData(ushort parameterId, CancellationToken cancellationToken)
        {
            // Parameter ids are logged in lowercase hex.
            _logger.Trace(() => $"Reading status parameter 0x{parameterId:x}");

            // The id is sent as two big-endian bytes, so 0x0102 goes out as 01 02.
            var advancedResponseResult = await ExecuteAdvancedCommandWithResponse(CommandId.GetStatusInfo, EndianBitConverter.Big.GetBytes(parameterId), cancellationToken);
            if (advancedResponseResult.IsFailure)
            {
                return Result.Fail<ResponseValueT<uint, StatusData>>(advancedResponseResult.Error!);
            }

            var advancedResponse = advancedResponseResult.Value;
            if (!advancedResponse.IsValid)
            {
                return Result.Fail<ResponseValueT<uint, StatusData>>(Resources.InvalidResponseReceivedFromDevice);
            }

            // Only the short status info reply is accepted; any other response id fails with that
            // id appended to the message.
            if (advancedResponse.ResponseId != ResponseId.StatusInfoShort)
            {
                return Result.Fail<ResponseValueT<uint, StatusData>>($"{Resources.InvalidResponseReceivedFromDevice}: {advancedResponse.ResponseId}");
            }

            // The second argument is true whenever the injected logger is anything other than a
            // DummyLogger.
            var convertedValue = Shared.Communication.Responses.AdvancedResponses.StatusDataResponse.GetSingleParameterValue(advancedResponseResult.Value, _logger.GetType() != typeof(DummyLogger));
            // A null result means no value could be extracted from the reply.
            if (convertedValue == null)
            {
                return Result.Fail<ResponseValueT<uint, StatusData>>(Resources.FailedToExtractStatusResponseValue);
            }

            _logger.Trace(() => $"Got status parameter 0x{parameterId:x} value: {convertedValue.Value!.Value.ByteValue.ToHexString()}");

            return Result.Ok(convertedValue.Value);
        }

        private async Task<Result> ExecuteAdvancedCommandWithoutReading(CommandId commandId, byte[] payloadBytes, CancellationToken cancellationToken)
        {
            // Writes without reading a reply, and an unknown command id fails with the generic
            // invalid-command message rather than the formatted one.
            return await _commandFactory.CreateCommand(commandId, payloadBytes)
                .ToTaskResult(Resources.InvalidCommand)
                .OnSuccess(command => _link.FmbWriteAsync(command, cancellationToken));
        }
    }
}
