/*
 * Runs one firmware flash over a link as four stages in a fixed order. First it opens the link,
 * waits for the device and builds packets from the file. Next it enters boot mode, then sends the
 * header, the data packets, an end-of-transmission marker and the last packet. Finally it finishes
 * the device restart. Most steps run through the Execute extension, so the shared event hub sees
 * start, completed, failed or error for each state, and the first failing stage selects the
 * returned FirmwareUpdateResultType. The transmit steps read the packet list that the
 * packet-creation step fills, so they rely on that order.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Communication.Base.Interfaces;

using Configurator.Firmware.Update.Enums;
using Configurator.Firmware.Update.Events;
using Configurator.Firmware.Update.Operators;
using Configurator.Firmware.Update.Packets;
using Configurator.Shared.Firmware.FirmwareUpdate;

using Jalterex.Firmware;

namespace Configurator.Firmware.Update.Operations;

internal sealed class FlashOperation : Operation<FirmwareUpdateResultType>
{
    private readonly FlashOperationEvents _events;
    private readonly FlashType _flashType;
    private readonly string _filename;
    private readonly FrameContainer _container;
    /// <summary>
    /// Filled by CreatePackets: element 0 is the header, the final element is sent after
    /// end-of-transmission, and every element in between is data.
    /// </summary>
    private IList<PacketBuffer> _packets;

    /// <summary>
    /// A null filename, container or events throws ArgumentNullException; flashType is stored as
    /// given.
    /// </summary>
    public FlashOperation(string filename, FrameContainer container, FlashOperationEvents events, FlashType flashType)
    {
        _filename = filename ?? throw new ArgumentNullException(nameof(filename));
        _container = container ?? throw new ArgumentNullException(nameof(container));
        _events = events ?? throw new ArgumentNullException(nameof(events));
        _flashType = flashType;
    }

    private Task<bool> TryOpen(ILink handler)
    {
        // Succeeds at once if the link is already connected; otherwise it reopens with
        // CancellationToken.None, so the caller's token cannot stop this step.
        return _events.Execute(FlashOperationState.OpenPort, static async x => x.Connected || (await x.TryReopenAsync(CancellationToken.None)).IsSuccess, handler);
    }

    private Task<bool> TryCreatePackets(ILink handler)
    {
        // Cleared first, so a throwing FromFile leaves no list from an earlier run.
        _packets = null;

        // The instance travels in the tuple, so the lambda can be static and capture nothing.
        return _events.Execute(FlashOperationState.CreatePackets, static x => Task.FromResult(x.Item1.CreatePackets()), (this, handler));
    }

    private bool CreatePackets()
    {
        var packets = PacketBuffer.FromFile(_filename, _container.Image);
        _packets = packets;

        // A null or empty list fails the CreatePackets state; for example, a file yielding zero
        // packets stops the run before boot mode.
        return packets is not null && packets.Count > 0;
    }

    private Task<bool> TryEnterBootMode(ILink handler, Device device, int timeout, CancellationToken cancellationToken)
    {
        return _events.Execute(FlashOperationState.EnterBootMode, async x =>
        {
            var operation = new EnterBootModeOperation(4, 200);

            // Only Result.Ok counts as success; any other result is reported as Failed.
            return (await x.ExecuteAsync(device, operation, timeout, cancellationToken)) == EnterBootModeOperation.Result.Ok;
        }, handler);
    }

    private Task<bool> TryEnterBlueNrgBootMode(ILink handler, Device device, int timeout, CancellationToken cancellationToken)
    {
        return _events.Execute(FlashOperationState.EnterBootMode, async x =>
        {
            var operation = new BlueNrgEnterBootModeOperation(4, 200);

            return (await x.ExecuteAsync(device, operation, timeout, cancellationToken)) == EnterBootModeOperation.Result.Ok;
        }, handler);
    }

    private Task<bool> TryTransmitHeader(ILink handler, Device device, int timeout, CancellationToken cancellationToken)
    {
        // This indexing runs before Execute, so it depends on CreatePackets having produced at
        // least one packet. The header waits for the acknowledge-with-C response.
        var operation = new TransmitPacketOperation(_packets[0], PacketOperationResult.AckWithC);

        return _events.Execute(FlashOperationState.Header, x => x.Item1.ExecuteAsync(device, x.Item2, timeout, cancellationToken), (handler, operation));
    }

    private async Task<bool> TryTransmitData(ILink handler, Device device, int timeout, CancellationToken cancellationToken)
    {
        // This step raises its own Transmit events instead of calling Execute, so it can emit
        // progress between start and completion.
        _events.RaiseStart(FlashOperationState.Transmit);
        try
        {
            var packets = _packets;
            var packetEndIndex = packets.Count - 1;
            // Worked example: with 5 packets, packetEndIndex is 4 and indices 1 to 3 are sent.
            // packetCount is 3, and progress reports index 0, 1 and 2 as 33%, 66% and 100%. With 2
            // packets the loop never runs and Completed is raised directly.
            var packetCount = packetEndIndex - 1;

            for (int packetIndex = 1; packetIndex < packetEndIndex; packetIndex++)
            {
                var operation = new TransmitPacketOperation(packets[packetIndex], PacketOperationResult.Ack);
                // The first packet that is not acknowledged ends the loop with Failed; there is no
                // retry.
                if (!(await handler.ExecuteAsync(device, operation, timeout, cancellationToken)))
                {
                    _events.RaiseFailed(FlashOperationState.Transmit);
                    return false;
                }

                _events.RaiseProgress(FlashOperationState.Transmit, packetIndex - 1, packetCount);
            }
            _events.RaiseCompleted(FlashOperationState.Transmit);

            return true;
        }
        catch (Exception exception)
        {
            _events.RaiseError(FlashOperationState.Transmit, exception);
            return false;
        }
    }

    private Task<bool> TryTransmitEndOfTransmission(ILink handler, Device device, int timeout, CancellationToken cancellationToken)
    {
        return _events.Execute(FlashOperationState.EndOfTransmission, x => x.ExecuteAsync(device, new TransmitEndOfTransmissionOperation(), timeout, cancellationToken), handler);
    }

    private Task<bool> TryTransmitLastPacket(ILink handler, Device device, int timeout, CancellationToken cancellationToken)
    {
        var packets = _packets;
        // The final packet goes out only after end-of-transmission succeeded, and it expects a
        // plain acknowledge.
        var operation = new TransmitPacketOperation(packets[packets.Count - 1], PacketOperationResult.Ack);

        return _events.Execute(FlashOperationState.LastPacket, x => x.Item1.ExecuteAsync(device, x.Item2, timeout, cancellationToken), (handler, operation));
    }

    private Task<bool> TryClose(ILink handler)
    {
        // Close is reported as success unless it throws, in which case Execute reports Error.
        static Task<bool> Callback(ILink x)
        {
            x.Close();
            return Task.FromResult(true);
        }

        return _events.Execute(FlashOperationState.ClosePort, Callback, handler);
    }

    private Task<bool> TryWaitForPortArrival(ILink port, Device device, int delayBeforeWait, CancellationToken cancellationToken)
    {
        // The fixed delay runs before the device search. The catch turns any exception,
        // cancellation included, into false, so Execute reports Failed rather than Error.
        async Task<bool> Callback((ILink, Device, CancellationToken) pair)
        {
            try
            {
                await Task.Delay(delayBeforeWait, pair.Item3);

                var found = await WaitForDeviceOperator.WaitForDeviceAsync(pair.Item1, pair.Item2, pair.Item3);
                return found is not null;
            }
            catch
            {
                return false;
            }
        }

        return _events.Execute(FlashOperationState.WaitForRestart, Callback, (port, device, cancellationToken));
    }

    private Task<bool> TryFinishBlueNrgFlashing(ILink handler, Device device, int timeout, CancellationToken cancellationToken)
    {
        return _events.Execute(FlashOperationState.WaitForRestart, async x =>
        {
            var operation = new FinishBlueNrgFlashingOperation(_container);

            return await x.ExecuteAsync(device, operation, timeout, cancellationToken) == FinishBlueNrgFlashingOperation.Result.Ok;
        },
        handler);
    }

    /// <summary>
    /// Stages short-circuit in order, and each failure maps to its own result code. Finished is
    /// raised in the finally block even if a stage throws past Execute.
    /// </summary>
    public override async Task<FirmwareUpdateResultType> TryExecute(ILink link, Device device, int timeout, CancellationToken cancellationToken)
    {
        try
        {
            _events.RaiseStarted();

            if (!await IsOpenDeviceSuccessfull(link, device, cancellationToken))
            {
                return FirmwareUpdateResultType.DeviceError;
            }

            if (!await IsEnterBootModeSuccessfull(link, device, cancellationToken))
            {
                return FirmwareUpdateResultType.DeviceIsNotInBootMode;
            }

            if (!await IsTransmitPacketsSuccessfull(link, device, cancellationToken))
            {
                return FirmwareUpdateResultType.PacketTransmissionError;
            }

            if (!await IsFinishProcessSuccessfull(link, device, cancellationToken))
            {
                return FirmwareUpdateResultType.DeviceRestartError;
            }

            return FirmwareUpdateResultType.Ok;
        }
        finally
        {
            _events.RaiseFinished();
        }
    }

    private async Task<bool> IsOpenDeviceSuccessfull(ILink link, Device device, CancellationToken cancellationToken)
    {
        if (!await TryOpen(link))
        {
            return false;
        }

        // This wait is not wrapped in Execute, so it raises no state events; a null result fails
        // the stage silently, and an exception leaves TryExecute.
        if (await WaitForDeviceOperator.WaitForDeviceAsync(link, device, cancellationToken) == null)
        {
            return false;
        }

        var packetsCreated = await TryCreatePackets(link);

        return packetsCreated;
    }

    private async Task<bool> IsEnterBootModeSuccessfull(ILink link, Device device, CancellationToken cancellationToken)
    {
        // Both branches report the EnterBootMode state; only the operation and the timeout passed
        // (-1 versus 10000) differ by flash type.
        var enterBootModeSuccessfull = _flashType == FlashType.BlueNrgFirmware
            ? await TryEnterBlueNrgBootMode(link, device, -1, cancellationToken)
            : await TryEnterBootMode(link, device, 10000, cancellationToken);

        return enterBootModeSuccessfull;
    }

    private async Task<bool> IsTransmitPacketsSuccessfull(ILink link, Device device, CancellationToken cancellationToken)
    {
        // The header is given 25000 as its timeout, and the later steps pass -1.
        if (!(await TryTransmitHeader(link, device, 25000, cancellationToken)))
        {
            return false;
        }

        if (!(await TryTransmitData(link, device, -1, cancellationToken)))
        {
            return false;
        }

        if (!await TryTransmitEndOfTransmission(link, device, -1, cancellationToken))
        {
            return false;
        }

        var transmitLastPacketSuccessfull = await TryTransmitLastPacket(link, device, -1, cancellationToken);

        return transmitLastPacketSuccessfull;
    }

    private async Task<bool> IsFinishProcessSuccessfull(ILink link, Device device, CancellationToken cancellationToken)
    {
        // BlueNrg firmware finishes with its own operation on the open link; other types close the
        // link, wait 5000 ms and then look for the device again.
        if (_flashType == FlashType.BlueNrgFirmware)
        {
            return await TryFinishBlueNrgFlashing(link, device, 10000, cancellationToken);
        }
        
        if (!await TryClose(link))
        {
            return false;
        }

        var connected = await TryWaitForPortArrival(link, device, 5000, cancellationToken);

        return connected;
    }
}
