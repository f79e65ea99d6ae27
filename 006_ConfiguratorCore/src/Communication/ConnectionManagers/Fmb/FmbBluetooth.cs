/*
 * Sends Bluetooth control commands and BLE queries to an FMB device over an `IStpLink`. The public
 * control methods each pick a `BtScan`, `BtPair` or `BtCtrl` command kind, optionally with a
 * string argument, and all end in `WriteCommandAndGetResult`. That method writes the command,
 * reads the reply up to a terminator byte within `_timeout`, and parses it into
 * `BluetoothControlInfo`. The two BLE methods first ask `FmbResponsesCounter` how many further
 * responses will follow, then read exactly that many through `FmbInternalCommands`, parse each and
 * gather the values into one list. Every exchange, single or multi-read, runs inside
 * `_linkGuard.RunAsync`.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Communication.Base.Interfaces;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Shared.Asynchronous;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Commands.AdvancedCommands;
using Configurator.Shared.Communication.Commands.BluetoothControlCommands;
using Configurator.Shared.Communication.Responses;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using Configurator.Base.Communication;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Base.Functional;
using Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

namespace Configurator.Core.Communication.ConnectionManagers.Fmb;

internal class FmbBlueTooth : IBluetoothCommands
{
    /// <summary>
    /// Used for both writing commands and reading replies, and also handed to `FmbResponsesCounter`
    /// when counting BLE responses.
    /// </summary>
    private readonly IStpLink _link;
    /// <summary>
    /// Every public operation runs its whole link exchange through `RunAsync` on this guard.
    /// </summary>
    private readonly AsyncSemaphoreGuard _linkGuard;
    private readonly CommandFactory _commandFactory;
    private readonly FmbInternalCommands _internalCommands;

    /// <summary>
    /// Limit passed to `ExecuteWithTimeout` for the Bluetooth control reply read; the BLE reads
    /// below do not use it.
    /// </summary>
    private readonly int _timeout;

    public FmbBlueTooth(IStpLink link,  AsyncSemaphoreGuard linkGuard, CommandFactory commandFactory, FmbInternalCommands internalCommands, int timeout)
    {
        _link = link;
        _linkGuard = linkGuard;
        _commandFactory = commandFactory;
        _internalCommands = internalCommands;
        _timeout = timeout;
    }

    public async Task<Result<BluetoothControlInfo>> EnableDiscoverable(CancellationToken cancellationToken)
    {
        // Built directly rather than through `WriteScanCommandAndGetResult`, because that helper
        // creates a command with no argument and this one needs the "255" argument passed as
        // given.
        return await WriteCommandAndGetResult(BluetoothControlCommand.Create(BtScan.StartWithDiscoverable, "255"), cancellationToken);
    }

    public async Task<Result<BluetoothControlInfo>> StartScan(CancellationToken cancellationToken)
    {
        return await WriteScanCommandAndGetResult(BtScan.StartScan, cancellationToken);
    }

    public async Task<Result<BluetoothControlInfo>> StopScan(CancellationToken cancellationToken)
    {
        return await WriteScanCommandAndGetResult(BtScan.StopScan, cancellationToken);
    }

    public async Task<Result<BluetoothControlInfo>> GetScanState(CancellationToken cancellationToken)
    {
        return await WriteScanCommandAndGetResult(BtScan.GetState, cancellationToken);
    }

    public async Task<Result<BluetoothControlInfo>> GetDiscoveredList(CancellationToken cancellationToken)
    {
        return await WriteControlCommandAndGetResult(BtCtrl.DiscoveredList, cancellationToken);
    }

    public async Task<Result<BluetoothControlInfo>> GetPairedList(CancellationToken cancellationToken)
    {
        return await WriteControlCommandAndGetResult(BtCtrl.PairedList, cancellationToken);
    }

    public async Task<Result<BluetoothControlInfo>> StartPairing(string address, CancellationToken cancellationToken)
    {
        // The address string goes into the command unchanged; nothing here checks its format.
        return await WriteCommandAndGetResult(BluetoothControlCommand.Create(BtPair.StartPairing, address), cancellationToken);
    }

    public async Task<Result<BluetoothControlInfo>> GetPairingStatus(CancellationToken cancellationToken)
    {
        return await WritePairCommandAndGetResult(BtPair.GetState, cancellationToken);
    }

    public async Task<Result<BluetoothControlInfo>> EnterPin(string pin, CancellationToken cancellationToken)
    {
        // The PIN is passed through as the command argument without any checks here.
        return await WriteCommandAndGetResult(BluetoothControlCommand.Create(BtPair.EnterPin, pin), cancellationToken);
    }

    public async Task<Result<BluetoothControlInfo>> ClearAllPairedList(CancellationToken cancellationToken)
    {
        return await WriteControlCommandAndGetResult(BtCtrl.ClearPairedList, cancellationToken);
    }

    public async Task<Result<BluetoothControlInfo>> ClearPairedByAddress(string address, CancellationToken cancellationToken)
    {
        return await WriteCommandAndGetResult(BluetoothControlCommand.Create(BtCtrl.ClearPaired, address), cancellationToken);
    }

    /// <summary>
    /// This helper and the two below differ only in which `Create` overload their enum type
    /// selects; each builds an argument-less command and defers to `WriteCommandAndGetResult`.
    /// </summary>
    private async Task<Result<BluetoothControlInfo>> WriteScanCommandAndGetResult(BtScan scanCommand, CancellationToken cancellationToken)
    {
        BluetoothControlCommand bluetoothControlCommand = BluetoothControlCommand.Create(scanCommand);

        return await WriteCommandAndGetResult(bluetoothControlCommand, cancellationToken);
    }

    private async Task<Result<BluetoothControlInfo>> WritePairCommandAndGetResult(BtPair pairCommand, CancellationToken cancellationToken)
    {
        BluetoothControlCommand bluetoothControlCommand = BluetoothControlCommand.Create(pairCommand);

        return await WriteCommandAndGetResult(bluetoothControlCommand, cancellationToken);
    }

    private async Task<Result<BluetoothControlInfo>> WriteControlCommandAndGetResult(BtCtrl controlCommand, CancellationToken cancellationToken)
    {
        BluetoothControlCommand bluetoothControlCommand = BluetoothControlCommand.Create(controlCommand);

        return await WriteCommandAndGetResult(bluetoothControlCommand, cancellationToken);
    }

    /// <summary>
    /// A failed write skips the read; a read that fails or exceeds `_timeout` becomes
    /// `FailedToControlBluetooth`; a parse that yields no value becomes `FailedToGetResponse`. The
    /// read stops once byte 13 arrives.
    /// </summary>
    private async Task<Result<BluetoothControlInfo>> WriteCommandAndGetResult(BluetoothControlCommand bluetoothControlCommand, CancellationToken cancellationToken)
    {
        // The task is constructed but not started, and the guard's `RunAsync` receives it as is;
        // the chain inside blocks on `.Result` to produce the final value.
        Task<Result<BluetoothControlInfo>> task =
            new(() => _link.FmbWriteAsync(bluetoothControlCommand, cancellationToken)
                .OnSuccess(() => ResultTimeoutExtension.ExecuteWithTimeout(token => _link.ReadToExpectedEndAsync(new byte[] { 13 }, token), _timeout, cancellationToken).ToResult(Resources.FailedToControlBluetooth))
                .OnSuccess(GetBluetoothControlInfo).ToResult(Resources.FailedToGetResponse).Result);
        return await _linkGuard.RunAsync(task);
    }

    public async Task<Result<List<ResponseValue>>> DiscoverBleDevices(CancellationToken cancellationToken)
    {
        // The counting request and all the follow-up reads happen inside this single `RunAsync`
        // call.
        return await _linkGuard.RunAsync(() => DiscoverBleDevicesInternal(cancellationToken));
    }

    public async Task<Result<List<ResponseValue>>> GetBleServices(byte[] address, CancellationToken cancellationToken)
    {
        return await _linkGuard.RunAsync(() => GetBleServicesInternal(address, cancellationToken));
    }

    /// <summary>
    /// Builds the services-read command for the given address, learns the number of extra
    /// responses, then reads and parses that many responses, appending every parsed value to one
    /// list.
    /// </summary>
    private async Task<Result<List<ResponseValue>>> GetBleServicesInternal(byte[] address, CancellationToken cancellationToken)
    {
        Result<AdvancedCommand> command = _commandFactory.CreateCommand(CommandId.BluetoothLowEnergyServicesRead, address, 30000)
                                     .ToResult(Resources.InvalidCommand);

        // If the count fails, its error is returned as is and no reads are attempted.
        Result<int> additionalResponsesCount = await FmbResponsesCounter.GetAdditionalResponsesCount(_link, _internalCommands, command.Value, cancellationToken);

        if (additionalResponsesCount.IsFailure)
        {
            return Result.Fail<List<ResponseValue>>(additionalResponsesCount.Error);
        }

        List<ResponseValue> responseValues = [];

        // A count of zero skips the loop and returns an empty `Ok` list.
        for (int i = 0; i < additionalResponsesCount.Value; i++)
        {
            // A read that fails contributes nothing and the loop moves on, so the method still
            // returns `Ok` with the values from the successful reads.
            await _internalCommands.AdvancedReadInternal(command.Value, cancellationToken)
                .OnSuccess(response =>
                {
                    List<ResponseValue> serviceNames = BleServicesParser.GetValues(response, 2);

                    responseValues.AddRange(serviceNames);
                }).ConfigureAwait(false);
        }
        return Result.Ok(responseValues);
    }


    /// <summary>
    /// Turns a raw response into a `Maybe`; in `WriteCommandAndGetResult` an empty value here ends
    /// up as `FailedToGetResponse`.
    /// </summary>
    private static Maybe<BluetoothControlInfo> GetBluetoothControlInfo(Response response)
    {
        return response
            .ToResult()
            .OnSuccess(responseDefault => BluetoothControlResponse.GetResponseValues(responseDefault));
    }

    /// <summary>
    /// Same count-then-read pattern as the services query, but the discovery command takes no
    /// address and each response is parsed through `GetResultOfDiscoverBleResponse`.
    /// </summary>
    private async Task<Result<List<ResponseValue>>> DiscoverBleDevicesInternal(CancellationToken cancellationToken)
    {
        Result<AdvancedCommand> command = _commandFactory.CreateCommand(CommandId.BluetoothLowEnergyDiscoveryRead, 30000)
            .ToResult(Resources.InvalidCommand);

        Result<int> additionalResponsesCount = await FmbResponsesCounter.GetAdditionalResponsesCount(_link, _internalCommands, command.Value, cancellationToken);

        if (additionalResponsesCount.IsFailure)
        {
            return Result.Fail<List<ResponseValue>>(additionalResponsesCount.Error);
        }

        List<ResponseValue> responseValues = [];

        for (int i = 0; i < additionalResponsesCount.Value; i++)
        {
            await _internalCommands.AdvancedReadInternal(command.Value, cancellationToken)
                .OnSuccess(response => GetResultOfDiscoverBleResponse(response))
                .OnSuccess(values =>
                {
                    responseValues.AddRange(values);
                }).ConfigureAwait(false);
        }
        return Result.Ok(responseValues);
    }

    /// <summary>
    /// Always returns `Ok`, so the second `OnSuccess` in the discovery loop runs for every
    /// successful read; the parser gets 1 here, whereas the services path passes 2.
    /// </summary>
    internal static Result<List<ResponseValue>> GetResultOfDiscoverBleResponse(AdvancedResponse response)
    {
        return Result.Ok(BleServicesParser.GetValues(response, 1));
    }
}
