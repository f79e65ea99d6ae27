/*
 * Carries out device operations over an FMB link: switching digital outputs, reading sensor ids,
 * formatting the SD card, checking the TSM, rebooting, reading login ids, leaving BlueNRG
 * transparent mode, running caller-defined commands and polling LV-CAN program numbers. Each
 * public method passes its exchange to the link guard's RunAsync along with its own name. The
 * private Internal methods assume that the guard is already held. Commands come from the command
 * factory and are sent with FmbWriteAsync. Replies are read through the internal command helper,
 * matched either to the request or to an expected response id, and returned as Result values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Communication.Base.Interfaces;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Base.Communication;
using Configurator.Base.Functional;
using Configurator.Core.Communication.Commands.TerminalCommands;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Core.Communication.ResponseHandlers;
using Configurator.Shared.Asynchronous;
using Configurator.Shared.Web;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Commands;
using Configurator.Shared.Communication.Commands.AdvancedCommands;
using Configurator.Shared.Communication.Models;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;
using Configurator.Shared.Device;
using Configurator.Shared.Helpers.Enums;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Models;
using EnsureThat;
using Configurator.StaticResources;

namespace Configurator.Core.Communication.ConnectionManagers.Fmb;

internal class FmbGenericCommands : IGenericCommandManagement
{
    private readonly IStpLink _link;
    /// <summary>
    /// Every public method runs its write and read sequence inside this guard, and the Internal
    /// helpers never take it themselves.
    /// </summary>
    private readonly AsyncSemaphoreGuard _linkGuard;
    private readonly CommandFactory _commandFactory;
    private readonly FmbInternalCommands _internalCommands;
    private readonly ITerminalHubPublisher _terminalHubPublisher;
    private readonly LogInListResponseHandler _logInListResponseHandler;
    /// <summary>
    /// Used only by ExitBlueNrgTransparentModeInternal, as the timeout for each read attempt.
    /// </summary>
    private readonly int _timeout;

    public FmbGenericCommands(IStpLink link, AsyncSemaphoreGuard linkGuard, CommandFactory commandFactory, FmbInternalCommands internalCommands, ITerminalHubPublisher terminalHubPublisher, LogInListResponseHandler logInListResponseHandler, int timeout)
    {
        // Every dependency is null-checked, but timeout is stored without any check.
        _link = EnsureArg.IsNotNull(link, nameof(link));
        _linkGuard = EnsureArg.IsNotNull(linkGuard, nameof(linkGuard));
        _commandFactory = EnsureArg.IsNotNull(commandFactory, nameof(commandFactory));
        _internalCommands = EnsureArg.IsNotNull(internalCommands, nameof(internalCommands));
        _terminalHubPublisher = EnsureArg.IsNotNull(terminalHubPublisher, nameof(terminalHubPublisher));
        _logInListResponseHandler = EnsureArg.IsNotNull(logInListResponseHandler, nameof(logInListResponseHandler));
        _timeout = timeout;
    }

    public Task<Result> ToggleOnDout(int id, CancellationToken ct)
    {
        // The payload is two bytes: the output id cast to a byte, then 1 for on. ToggleOffDout
        // sends 0 in the second byte instead.
        return _linkGuard.RunAsync(() => _internalCommands.ExecuteAdvancedCommand(CommandId.SetDigitalOutput, [(byte)id, 1], ct), nameof(ToggleOnDout));
    }

    public Task<Result> ToggleOffDout(int id, CancellationToken ct)
    {
        return _linkGuard.RunAsync(() => _internalCommands.ExecuteAdvancedCommand(CommandId.SetDigitalOutput, [(byte)id, 0], ct), nameof(ToggleOffDout));
    }

    public async Task<Result<List<ushort>>> GetLvCanProgramNumbers(CancellationToken token)
    {
        return await _linkGuard.RunAsync(() => GetLvCanProgramNumbersInternal(token), nameof(GetLvCanProgramNumbers));
    }

    public async Task<Result<byte[]>> GetSenorsIds(SensorType sensorType, CancellationToken ct)
    {
        // LLS selects LcsInformation, and every other sensor type falls through to FmsInformation.
        var commandId = sensorType == SensorType.LLS
            ? CommandId.LcsInformation
            : CommandId.FmsInformation;
        // The exchange is built as an unstarted Task whose body blocks on the factory, write and
        // read chain. A command the factory can't create becomes a failure carrying
        // InvalidCommand.
        var readResult = await _linkGuard.RunAsync(new Task<Result<AdvancedResponse>>(() =>
        {
            return _commandFactory.
                CreateCommand(commandId).
                ToTaskResult(Resources.InvalidCommand).
                OnSuccess((command) => _link.FmbWriteAsync(command, ct).OnSuccess(() => _internalCommands.AdvancedReadInternal(command, ct)))
                .Result;
        }), nameof(GetSenorsIds));
        
        // Only the payload bytes of the reply reach the caller, and a failure keeps the read's own
        // error.
        return readResult.IsSuccess ? Result.Ok(readResult.Value.Payload) : Result.Fail<byte[]>(readResult.Error);
    }

    public Task<Result> FormatMicroSd(IDeviceFeatures deviceFeatures, CancellationToken ct)
    {
        // A timeout override for this link type from the device features replaces the helper's
        // default. Both paths wait 7000 before reading the reply.
        if(deviceFeatures.FormatSdCardTimeouts.TryGetValue(_link.LinkType,out var timeoutOverride))
        {
            return _linkGuard.RunAsync(() =>  _internalCommands.ExecuteAdvancedCommandWithDelayBeforeRead(CommandId.FormatSdCard, 7000, ct, timeoutOverride), nameof(FormatMicroSd));
        }
        return _linkGuard.RunAsync(() => _internalCommands.ExecuteAdvancedCommandWithDelayBeforeRead(CommandId.FormatSdCard, 7000, ct), nameof(FormatMicroSd));
    }

    public async Task<Result> CheckTsmConnection(CancellationToken ct)
    {
        var readResult = await _linkGuard.RunAsync(() => _internalCommands.ExecuteAdvancedCommandGetPayload(CommandId.GetTsmState, ct), nameof(CheckTsmConnection));
        if (readResult.IsSuccess)
        {
            // The TSM counts as connected only when every payload byte is zero, so [0,0] succeeds
            // and [0,1] fails with NoTSMConnected. Because All returns true on an empty sequence,
            // an empty payload also succeeds.
            return readResult.Value.All(x => x.Equals(0)) ? Result.Ok() : Result.Fail(Resources.NoTSMConnected);
        }

        return Result.Fail(readResult.Error);
    }

    public async Task<Result> Reboot(CancellationToken ct)
    {
        // The reboot command is written and nothing is read back, so success means only that the
        // write succeeded.
        return await _linkGuard.RunAsync(() => _link.FmbWriteAsync(new RebootCommand(), ct), nameof(Reboot));
    }

    public async Task<Result< ICollection<ulong>>> GetLogInIds(CancellationToken ct)
    {
        return await _linkGuard.RunAsync(() => GetLogInIdsInternal(ct), nameof(GetLogInIds));
    }

    private async Task<Result< ICollection<ulong>>> GetLogInIdsInternal(CancellationToken ct)
    {

        // The caller holds the link guard for this exchange.
        var possibleCommand = _commandFactory.CreateCommand(CommandId.RequestLoginListIds);
        // The factory returns an optional value, and a missing command stops the method before
        // anything is written.
        if (possibleCommand.HasNoValue)
        {
            return Result.Fail<ICollection<ulong>>(string.Format(Resources.ErrorCreatingCommandFmt0, nameof(CommandId.RequestLoginListIds)));
        }
        var command = possibleCommand.Value;
        await _link.FmbWriteAsync(command, ct);

        // Reads the reply expected to carry the LoginListIds response id.
        var responseResult = await _internalCommands.AdvancedReadInternal(command, ResponseId.LoginListIds, ct);
        if (responseResult.IsFailure)
        {
            return Result.Fail<ICollection<ulong>>(string.Format(Resources.ErrorCreatingCommandFmt0, nameof(CommandId.RequestLoginListIds)));
        }
        var response = responseResult.Value;
        // The handler turns the reply into the id collection and produces the final Result.
        return _logInListResponseHandler.HandleResponse(response);

    }


    public async Task<Result> ExitBlueNrgTransparentMode(CancellationToken ct)
    {
        return await _linkGuard.RunAsync(() => ExitBlueNrgTransparentModeInternal(ct), nameof(ExitBlueNrgTransparentMode));
    }

    private async Task<Result> ExitBlueNrgTransparentModeInternal(CancellationToken ct)
    {
        // The loop always runs at least once, so this default is overwritten before it is read.
        Result<Response> result=default!;
        // Makes up to three attempts. Each writes the exit command, then reads until a 0x0D byte
        // arrives or _timeout expires.
        for (var i = 0; i < 3; i++)
        {
            result = await _link.FmbWriteAsync(ExitTranspModeCommand.Default, ct).OnSuccess(() => ResultTimeoutExtension.ExecuteWithTimeout(token => _link.ReadToExpectedEndAsync([(byte)0xD], token), _timeout, ct).ToResult(Resources.FailedToExitTransparentMode));
            // A read alone is not enough: the text must also contain the command's expected
            // response, or the next attempt starts.
            if (result.IsSuccess && result.Value.Text.Contains(ExitTranspModeCommand.Response))
            {
                return Result.Ok();
            }
        }

        // If every attempt read text without the expected response, the last result is a success,
        // so a generic failure message is returned instead of its Error.
        return result.IsSuccess ? Result.Fail(Resources.FailedToExitTransparentMode) : Result.Fail(result.Error);
    }

    public async Task<Result<string>> ExecuteDynamicCommand(StatusTransferArgs statusTransferArgs, CancellationToken ct)
    {
        // A non-empty payload selects the factory overload that takes payload bytes. An empty
        // payload uses the overload without them.
        var command = statusTransferArgs.PayloadBytes.Length != 0
            ? _commandFactory.CreateCommand(statusTransferArgs.RequestId, statusTransferArgs.PayloadBytes,
                statusTransferArgs.ResponseTimeout, statusTransferArgs.ResponseAckId)
            : _commandFactory.CreateCommand(statusTransferArgs.RequestId, statusTransferArgs.ResponseTimeout,
                statusTransferArgs.ResponseAckId);
        if (command.HasNoValue)
        {
            return Result.Fail<string>(Resources.InvalidCommand);
        }
        # region
        // command.Value is read only after the HasNoValue check above. The reply is read as either the
        // ack or the nack.
        var text = await _linkGuard.RunAsync(new Task<Result<AdvancedResponse>>(() => _link.FmbWriteAsync(command.Value, ct)
            .OnSuccess(() => _internalCommands.AdvancedReadInternal(command.Value, [statusTransferArgs.ResponseAckId, statusTransferArgs.ResponseNackId], ct)).Result), nameof(ExecuteDynamicCommand));
        
        if(text.IsSuccess)
        {
            // If any byte is above 127, the payload is shown as dash-separated hex, so [0x41,0xC8]
            // gives "41-C8". Otherwise it is read as ASCII, so [0x4F,0x4B] gives "OK".
            var processed = Array.Exists(text.Value.Payload, b => b > 127)
                ? BitConverter.ToString(text.Value.Payload)
                : Encoding.ASCII.GetString(text.Value.Payload);

            // The ack id is checked first, so if the ack and nack ids are equal, the reply is
            // treated as an ack.
            if (text.Value.ResponseId == statusTransferArgs.ResponseAckId)
            {
                return Result.Ok(processed);
            }

            if (text.Value.ResponseId == statusTransferArgs.ResponseNackId)
            {
                // For a nack, the decoded payload text becomes the failure message.
                return Result.Fail<string>(processed);
            }
        }
        else
        {
            return Result.Fail<string>(text.Error);

        }
      
        #endregion
        // A successful read whose response id is neither ack nor nack ends up here, and is
        // reported as an invalid response.
        return Result.Fail<string>(Resources.InvalidResponse);
    }

    public Task<Result> SendTextCommandToDeviceAsync(string command, CancellationToken ct)
    {
        // The notice is posted to this link's terminal group on a background task that is not
        // awaited, and the method reports success at once. The token can only stop that task from
        // starting.
        _ = Task.Run(() => _terminalHubPublisher.SendPortMessagesForGroupAsync(_link.Address,
        [
            new TerminalMessage(DateTime.Now, "Text commands are not supported on FMB platform.", _link.Address)
        ]), ct);

        return Task.FromResult(Result.Ok());
    }

    private async Task<Result<List<ushort>>> GetLvCanProgramNumbersInternal(CancellationToken token)
    {
        var possibleReadLvCanProgramNumberCommand = _commandFactory.CreateCommand(CommandId.LvCanProgramNumber);
        if (possibleReadLvCanProgramNumberCommand.HasNoValue)
        {
            return Result.Fail< List<ushort>>(string.Format(Resources.ErrorCreatingCommandFmt0, "RequestLvCanProgramNumbers"));
        }
        var command = possibleReadLvCanProgramNumberCommand.Value;
        // The whole polling loop is bounded by ExecuteWithTimeout with 60000 and the message "Task
        // timeout". The loop condition checks the wrapper's token, while the write, the read and
        // the delay use the caller's token.
        return await  ResultTimeoutExtension.ExecuteWithTimeout(
            async task =>
            {
                while (!task.IsCancellationRequested)
                {
                    // The command is resent on every poll, and each write is followed by a read
                    // that expects the LvCanProgramNumber response id.
                    await _link.FmbWriteAsync(command, token);
                    var responseResult = await _internalCommands.AdvancedReadInternal(command, ResponseId.LvCanProgramNumber, token);
                    if (responseResult.IsFailure)
                    {
                        return Result.Fail<List<ushort>>(responseResult.Error);
                    }
                    // The parser turns the reply into a state and, once complete, the list of
                    // program numbers.
                    var result = ProgramNumberResponseParser.GetValue(responseResult.Value);
                    if (result.IsFailure)
                    {
                        return Result.Fail<List<ushort>>(result.Error);
                    }
                    // Any state not listed here keeps polling. result.Value is used only after
                    // the failure check above.
                    switch (result.Value.State)
                    {
                        case ProgramNumberState.InvalidResponse:
                            return Result.Fail<List<ushort>>(Resources.InvalidResponse);

                        case ProgramNumberState.CanBusNotConnected:
                            return Result.Fail<List<ushort>>(Resources.CANBusNotConnected);

                        case ProgramNumberState.Timeout:
                            return Result.Fail<List<ushort>>(Resources.Timeout);

                        case ProgramNumberState.Complete:
                            return Result.Ok(result.Value.Numbers);
                    }
                    // Waits 2000 between polls, and cancelling the caller's token ends the wait.
                    await Task.Delay(2000, token);
                }
                // Reached only when the wrapper's token is cancelled between polls.
                return Result.Fail<List<ushort>>(Resources.TaskTimeout); 
            }, 60000, "Task timeout", token);
    }
}
