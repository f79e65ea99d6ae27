/*
 * Reads FMB device status over an STP link and resets its TCP and SMS traffic counters, returning
 * failures as Result errors instead of throwing. Every public link operation runs inside RunAsync
 * of the shared AsyncSemaphoreGuard passed to the constructor. A status read builds the command
 * from the CommandFactory and asks FmbResponsesCounter how many responses follow. It then reads
 * exactly that many responses and collects their StatusData values; internal and extended reads
 * are then mapped to CommonDeviceStatus for the current device. The UART boot mode query is
 * instead a text exchange: a write, then a timed read up to a carriage return, parsed into an
 * enum.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Communication.Base.Interfaces;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Shared.Asynchronous;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Commands;
using Configurator.Shared.Communication.Commands.AdvancedCommands;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Core.Models.DeviceStatusMappers;
using Configurator.Firmware.Update.Reader;
using Configurator.FtCommon;
using Configurator.Logging.Base;
using Configurator.Shared.Conventions;
using Configurator.Shared.Device;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using Configurator.Base.Functional;
using Configurator.Base.Communication;
using Configurator.Base.Extensions;
using Configurator.Base.Utils;

namespace Configurator.Core.Communication.ConnectionManagers.Fmb;

internal class FmbStatus : IStatusManagement
{
    private readonly ILogger _logger;
    private readonly IStpLink _link;
    /// <summary>
    /// Used only as the time limit for the UART boot mode read; the unit is whatever
    /// ResultTimeoutExtension.ExecuteWithTimeout expects.
    /// </summary>
    private readonly int _timeout;
    /// <summary>
    /// Each public method below wraps its link work in this guard's RunAsync, tagged with the
    /// method name.
    /// </summary>
    private readonly AsyncSemaphoreGuard _linkGuard;
    private readonly FmbInternalCommands _internalCommands;
    private readonly CommandFactory _commandFactory;
    /// <summary>
    /// Handed to FmbStatusMapper so the raw values are mapped for the device currently connected.
    /// </summary>
    private readonly CurrentDevice _currentDevice;


    public FmbStatus(IStpLink link, AsyncSemaphoreGuard linkGuard, CommandFactory commandFactory,
        FmbInternalCommands internalCommands, CurrentDevice currentDevice, ILoggerFactory loggerFactory,
        int timeout)
    {
        _link = link;
        _linkGuard = linkGuard;
        _commandFactory = commandFactory;
        _internalCommands = internalCommands;
        _timeout = timeout;
        _currentDevice = currentDevice;
        _logger = loggerFactory.GetLogger<FmbStatus>(this);
    }

    public async Task<Result<CommonDeviceStatus>> GetInternalDeviceStatusAsync(CancellationToken cancellationToken)
    {
        // The internal status comes through the generic count-then-read path, guarded like the raw
        // IO, OBD and LVCAN reads.
        var getDeviceStatusResponse = await GetDeviceStatus(CommandId.FMB_INTERNAL_STATUS_DATA, cancellationToken);

        if (getDeviceStatusResponse.IsFailure)
        {
            return Result.Fail<CommonDeviceStatus>(getDeviceStatusResponse.Error);
        }

        // Only on success are the raw values mapped; a failure's error text is passed through
        // unchanged.
        return Result.Ok<CommonDeviceStatus>(FmbStatusMapper.Map(getDeviceStatusResponse.Value, _currentDevice));
    }

    public async Task<Result<CommonDeviceStatus>> GetExtendedDeviceStatusAsync(
        ExtendedStatusDataGroups extendedStatusDataGroup, CancellationToken cancellationToken)
    {
        // The group selects which fields the device returns; the response is mapped to the same
        // CommonDeviceStatus as the internal read.
        var getExtendedStatusResponse =
            await GetExtendedDeviceStatusGroup(CommandId.FMB_EXT_STATUS_DATA, extendedStatusDataGroup,
                cancellationToken);

        if (getExtendedStatusResponse.IsFailure)
        {
            return Result.Fail<CommonDeviceStatus>(getExtendedStatusResponse.Error);
        }

        return Result.Ok<CommonDeviceStatus>(FmbStatusMapper.Map(getExtendedStatusResponse.Value, _currentDevice));
    }

    public async Task<Result<SimSecurityStatus>> GetSimSecurityStatusAsync(CancellationToken cancellationToken)
    {
        // SIM security has no command of its own here: it costs a full internal status read and
        // mapping, then takes one property.
        var getDeviceStatusResponse = await GetInternalDeviceStatusAsync(cancellationToken);

        if (getDeviceStatusResponse.IsFailure)
        {
            return Result.Fail<SimSecurityStatus>(getDeviceStatusResponse.Error);
        }

        return Result.Ok(getDeviceStatusResponse.Value.SimSecurity);
    }

    /// <summary>
    /// The IO, OBD and LVCAN reads return the raw value list without mapping; they differ only in
    /// the CommandId sent.
    /// </summary>
    public Task<Result<List<ResponseValueT<uint, StatusData>>>> GetIoDeviceStatus(
        CancellationToken cancellationToken)
    {
        return GetDeviceStatus(CommandId.IO_DATA, cancellationToken);
    }

    public Task<Result<List<ResponseValueT<uint, StatusData>>>> GetObdDeviceStatus(
        CancellationToken cancellationToken)
    {
        return GetDeviceStatus(CommandId.OBD_DATA, cancellationToken);
    }

    public Task<Result<List<ResponseValueT<uint, StatusData>>>> GetLvcanDeviceStatus(
        CancellationToken cancellationToken)
    {
        return GetDeviceStatus(CommandId.LVCAN_DATA, cancellationToken);
    }

    public Task<Result<ResponseValueT<uint, StatusData>>> GetSingleStatusParameter(ushort parameterId,
        CancellationToken cancellationToken)
    {
        // A single parameter is fetched by the internal commands helper, bypassing the
        // response-count step used for full status reads.
        return _linkGuard.RunAsync(() => _internalCommands.GetSingleStatusParameterData(parameterId, cancellationToken),
            nameof(GetSingleStatusParameter));
    }


    public Task<Result> ResetSentData(CancellationToken cancellationToken)
    {
        // The payload is one zero byte; the four reset methods share it and differ only in the
        // CommandId.
        const byte selectedField = 0;
        return _linkGuard.RunAsync(
            () => _internalCommands.ExecuteAdvancedCommand(CommandId.TCP_SENT, new[] { selectedField }, cancellationToken),
            nameof(ResetSentData));
    }

    public Task<Result> ResetReceivedData(CancellationToken token)
    {
        const byte selectedField = 0;
        return _linkGuard.RunAsync(
            () => _internalCommands.ExecuteAdvancedCommand(CommandId.TCP_RECEIVED, new[] { selectedField }, token),
            nameof(ResetReceivedData));
    }

    public Task<Result> ResetSentSms(CancellationToken token)
    {
        const byte selectedField = 0;
        return _linkGuard.RunAsync(
            () => _internalCommands.ExecuteAdvancedCommand(CommandId.SMS_SENT, new[] { selectedField }, token),
            nameof(ResetSentSms));
    }

    public Task<Result> ResetReceivedSms(CancellationToken token)
    {
        const byte selectedField = 0;
        return _linkGuard.RunAsync(
            () => _internalCommands.ExecuteAdvancedCommand(CommandId.SMS_RECEIVED, new[] { selectedField }, token),
            nameof(ResetReceivedSms));
    }

    public async Task<Result<UartBootModeStatusType>> GetUartBootModeStatus(CancellationToken cancellationToken)
    {
        var command = UartBootModeStatusCommand.Default;
        // The Task is built unstarted and handed to RunAsync. Inside it, the write is chained to a
        // read that ends at a carriage return or after _timeout. The trailing .Result blocks the
        // thread running the task until that chain completes. A failed or timed-out read becomes a
        // failure carrying FailedToGetUartBootModeStatus.
        var requestFunction = new Task<Result<Response>>(() => _link.FmbWriteAsync(command, cancellationToken)
            .OnSuccess(() =>
                ResultTimeoutExtension.ExecuteWithTimeout(
                        token => _link.ReadToExpectedEndAsync(new byte[] { (byte)'\r' }, token), _timeout,
                        cancellationToken)
                    .ToResult(Resources.FailedToGetUartBootModeStatus)).Result);
        var result = await _linkGuard.RunAsync(requestFunction, nameof(GetUartBootModeStatus));

        if (result.IsFailure)
        {
            // Link failures are logged here before being returned, unlike the status reads, which
            // return errors without logging.
            _logger.Error(result.Error);

            return Result.Fail<UartBootModeStatusType>(result.Error);
        }

        // The length check keeps Substring below in range. For example, with a 5-character
        // ResponseBase and a ValueLength of 1, the text must be at least 6 characters long, and
        // the character at index 5 is parsed.
        if (result.Value.Text.Length < command.ResponseBase.Length + command.ValueLength)
        {
            _logger.Error("Invalid uart boot mode status response received " + result.Value.Text);
            return Result.Fail<UartBootModeStatusType>(
                string.Format(Resources.InvalidUartBootModeStatusResponseReceivedFmt0, result.Value.Text));
        }

        // Enum.TryParse accepts a member name or a numeric string. A number that matches no
        // defined member still parses successfully and is returned as that value.
        if (!Enum.TryParse(
                result.Value.Text.Substring(command.ResponseBase.Length, command.ValueLength),
                out UartBootModeStatusType status))
        {
            _logger.Error("Invalid uart boot mode status response received " + result.Value.Text);
            return Result.Fail<UartBootModeStatusType>(
                string.Format(Resources.InvalidUartBootModeStatusResponseReceivedFmt0, result.Value.Text));
        }

        return Result.Ok(status);
    }

    private async Task<Result<List<ResponseValueT<uint, StatusData>>>> GetDeviceStatus(CommandId commandId,
        CancellationToken cancellationToken)
    {
        // The count query and all following reads run inside one RunAsync call, so they are
        // treated as a single guarded operation.
        return await _linkGuard.RunAsync(() => GetDeviceStatusInternal(commandId, cancellationToken),
            nameof(GetDeviceStatus));
    }

    private async Task<Result<List<ResponseValueT<uint, StatusData>>>> GetDeviceStatusInternal(CommandId commandId,
        CancellationToken cancellationToken)
    {
        // CreateCommand's outcome becomes a Result; the message is built lazily, only if creation
        // fails.
        var commandCreateResult = _commandFactory.CreateCommand(commandId)
            .ToResult(() => string.Format(Resources.FailedToCreateCommandFmt0, commandId));

        if (commandCreateResult.IsFailure)
        {
            return Result.Fail<List<ResponseValueT<uint, StatusData>>>(commandCreateResult.Error);
        }

        // Asks how many responses the device will send for this command; that count drives the
        // read loop in GetStatusResponses.
        var additionalResponsesCountResult =
            await FmbResponsesCounter.GetAdditionalResponsesCount(_link, _internalCommands, commandCreateResult.Value,
                cancellationToken);

        if (additionalResponsesCountResult.IsFailure)
        {
            return Result.Fail<List<ResponseValueT<uint, StatusData>>>(additionalResponsesCountResult.Error);
        }

        // ConfigureAwait(false) lets the continuation run without returning to the caller's
        // synchronization context.
        return await GetStatusResponses(commandCreateResult.Value, additionalResponsesCountResult.Value,
            cancellationToken).ConfigureAwait(false);
    }

    private async Task<Result<List<ResponseValueT<uint, StatusData>>>> GetExtendedDeviceStatusGroup(
        CommandId commandId,
        ExtendedStatusDataGroups extendedStatusDataGroup, CancellationToken cancellationToken)
    {
        return await _linkGuard.RunAsync(
            async () => await GetExtendedDeviceStatusGroupInternal(commandId, extendedStatusDataGroup,
                cancellationToken),
            nameof(GetExtendedDeviceStatusGroup));
    }

    private async Task<Result<List<ResponseValueT<uint, StatusData>>>>
        GetExtendedDeviceStatusGroupInternal(
            CommandId commandId, ExtendedStatusDataGroups extendedStatusDataGroup,
            CancellationToken cancellationToken)
    {
        // The group enum is turned into the selected-field bytes that become the command's
        // payload.
        var selectedFields = extendedStatusDataGroup.Value();

        var commandCreateResult = _commandFactory.CreateCommand(commandId, selectedFields)
            .ToResult(() => string.Format(Resources.FailedToCreateCommandFmt0, commandId));

        if (commandCreateResult.IsFailure)
        {
            return Result.Fail<List<ResponseValueT<uint, StatusData>>>(commandCreateResult.Error);
        }

        var command = commandCreateResult.Value;
        // The lambda defers building the hex string until trace logging actually asks for it.
        _logger.Trace(() => "Sending STP command: " + command.Bytes.ToHexString());

        var additionalResponsesCountResult =
            await FmbResponsesCounter.GetAdditionalResponsesCount(_link, _internalCommands, command,
                cancellationToken);

        if (additionalResponsesCountResult.IsFailure)
        {
            return Result.Fail<List<ResponseValueT<uint, StatusData>>>(additionalResponsesCountResult.Error);
        }

        return await GetStatusResponses(command, additionalResponsesCountResult.Value, cancellationToken)
            .ConfigureAwait(false);
    }

    private async Task<Result<List<ResponseValueT<uint, StatusData>>>> GetStatusResponses(AdvancedCommand command,
        int additionalResponsesCount,
        CancellationToken cancellationToken)
    {
        // Values from all responses are appended in the order they are read.
        var responseValues = new List<ResponseValueT<uint, StatusData>>();
        var responseFailed = false;

        // A count of zero reads nothing and returns an empty list as success.
        for (var i = 0; i < additionalResponsesCount; i++)
        {
            // A failed read only sets the flag. A successful response is parsed by
            // StatusDataResponse.GetValues, whose second argument is true unless the logger is a
            // DummyLogger, and the values are appended.
            await _internalCommands.AdvancedReadInternal(command, cancellationToken)
                .OnFailure(() => responseFailed = true)
                .OnSuccess(response => Result.Ok(StatusDataResponse.GetValues(response,
                    _logger.GetType() != typeof(DummyLogger))))
                .OnSuccess(values => responseValues.AddRange(values)).ConfigureAwait(false);

            // Any failed read stops the loop. Values collected so far are dropped, and the result
            // reports CrcFailed whatever the actual read error was.
            if (responseFailed)
            {
                return Result.Fail<List<ResponseValueT<uint, StatusData>>>(Resources.CrcFailed);
            }
        }

        return Result.Ok(responseValues);
    }
}
