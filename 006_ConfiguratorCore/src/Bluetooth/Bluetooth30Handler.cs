/*
 * Runs Bluetooth scanning, pairing and clearing of paired devices through the Bluetooth commands
 * of ICommunication, and mirrors progress into the shared Bluetooth state of CurrentDevice. The
 * Busy and Discovering flags in that state act as a guard: each public operation checks them first
 * and fails with a resource message rather than overlap another one. Scanning runs as a
 * fire-and-forget task that polls the scan state and merges discovered devices into FoundDevices.
 * StopScan and PairDevice poll the device in short loops until it reports a final state. Found and
 * paired lists are merged by address, so an address already listed is not added again.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Base.Functional;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Shared.Communication;
using Configurator.Shared.Device;
using Configurator.Shared.Models.Bluetooth;
using Configurator.Shared.Web;
using static Configurator.Shared.Communication.BluetoothControlInfoPairingState;

namespace Configurator.Core.Bluetooth;

using StaticResources = Configurator.StaticResources.Resources;

public class Bluetooth30Handler : IBluetooth30Handler
{
    /// <summary>
    /// Shared device model whose Bluetooth state (Busy, Discovering, FoundDevices, PairedDevices)
    /// every operation here reads and writes.
    /// </summary>
    private readonly CurrentDevice _currentDevice;
    private readonly ICommunication _communication;
    public Bluetooth30Handler(CurrentDevice currentDevice, ICommunication communication)
    {
        _currentDevice = currentDevice;
        _communication = communication;
    }

    /// <summary>
    /// Returns as soon as the background scan is queued, so an Ok result only means the scan was
    /// started. A failed command inside the task just ends the scan, and that task's finally block
    /// clears both flags.
    /// </summary>
    public Result ScanForDevices(CancellationToken cancellationToken)
    {
        if (_currentDevice.Bluetooth.Busy)
        {
            return Result.Fail(StaticResources.DeviceIsBusy);
        }

        if (_currentDevice.Bluetooth.Discovering)
        {
            return Result.Fail(StaticResources.ScanIsAlreadyStarted);
        }

        // Run this as a background task, so the web UI can get progress updates
        _ = Task.Run(() => ScanForDevicesInternal(cancellationToken), cancellationToken);
        return Result.Ok();
    }

    /// <summary>
    /// Clears earlier results, then sets Discovering and Busy before any command is sent, so a
    /// second ScanForDevices call is refused while this one runs. Busy stays true for the whole
    /// scan, which also makes PairDevice and ClearAllPairedList fail until it ends.
    /// </summary>
    private async Task ScanForDevicesInternal(CancellationToken cancellationToken)
    {
        _currentDevice.Bluetooth.FoundDevices.Clear();
        _currentDevice.Bluetooth.Discovering = true;
        _currentDevice.Bluetooth.Busy        = true;
        try
        {
            // Start scan
            {
                // Discoverability is enabled before the scan starts; if either command fails the
                // method returns, and the finally block still resets both flags.
                var result = await _communication.Bluetooth.EnableDiscoverable(cancellationToken);
                if (result.IsFailure)
                {
                    return;
                }
            }
            {
                var result = await _communication.Bluetooth.StartScan(cancellationToken);
                if (result.IsFailure)
                {
                    return;
                }
            }

            // Update progress until it stops
            while (_currentDevice.Bluetooth.Discovering)
            {
                // The found list is refreshed before each state check, so devices reported up to
                // the last check that still showed a running scan are collected. The loop also
                // ends when StopScan sets Discovering to false, after the current delay finishes.
                await UpdateFoundList(cancellationToken);
                var result = await _communication.Bluetooth.GetScanState(cancellationToken);
                if (result.IsFailure)
                {
                    return;
                }

                // A response that is not a scan-state object ends the scan, just like a command
                // failure does.
                if (result.Value is BluetoothControlInfoScanState state)
                {
                    if (!state.Running)
                    {
                        _currentDevice.Bluetooth.Discovering = false;
                        return;
                    }
                }
                else
                {
                    return;
                }
                // Polls about once a second. Cancelling the token makes the delay throw, which
                // ends the task, and the finally block still resets the flags.
                await Task.Delay(1000, cancellationToken);
            }
        }
        finally
        {
            _currentDevice.Bluetooth.Discovering = false;
            _currentDevice.Bluetooth.Busy        = false;
        }
    }

    /// <summary>
    /// Fails with DeviceIsBusy when Busy is set without Discovering, meaning another operation such
    /// as pairing holds the device, and with ScanIsNotStarted when no scan runs. After the stop
    /// command it polls every 100 ms until the device reports Running false, then clears
    /// Discovering. StopScan never clears Busy itself; the background scan's finally block does
    /// that. Any response that is not a scan state fails with FailedToStopScan.
    /// </summary>
    public async Task<Result> StopScan(CancellationToken cancellationToken)
    {
        if (_currentDevice.Bluetooth.Busy && !_currentDevice.Bluetooth.Discovering)
        {
            return Result.Fail(StaticResources.DeviceIsBusy);
        }

        if (!_currentDevice.Bluetooth.Discovering)
        {
            return Result.Fail(StaticResources.ScanIsNotStarted);
        }

        {
            var result = await _communication.Bluetooth.StopScan(cancellationToken);
            if (result.IsFailure)
            {
                return Result.Fail(result.Error);
            }
        }
        while (true)
        {
            var result = await _communication.Bluetooth.GetScanState(cancellationToken);
            if (result.IsFailure)
            {
                return Result.Fail(result.Error);
            }

            if (result.Value is BluetoothControlInfoScanState { Running: false })
            { // Stop completed
                _currentDevice.Bluetooth.Discovering = false;
                break;
            }
            else if (result.Value is not BluetoothControlInfoScanState { Running: true })
            { // Unexpected response
                return Result.Fail(StaticResources.FailedToStopScan);
            }

            await Task.Delay(100, cancellationToken);
        }

        return Result.Ok();
    }

    /// <summary>
    /// Holds Busy for the whole exchange, so scans and clears are refused meanwhile. After
    /// StartPairing it polls the pairing status every 100 ms, and each time the device reports
    /// NEED_CONFIRMATION the given pin is sent. PAIRED and ABORTED both end the loop with an Ok
    /// result. Any other state just keeps polling, so only an error, an unexpected response or the
    /// cancellation token stops it otherwise.
    /// </summary>
    public async Task<Result> PairDevice(string address, string pin, CancellationToken cancellationToken)
    {
        if (_currentDevice.Bluetooth.Busy)
        {
            return Result.Fail(StaticResources.DeviceIsBusy);
        }

        _currentDevice.Bluetooth.Busy = true;
        try
        {
            {
                var result = await _communication.Bluetooth.StartPairing(address, cancellationToken);
                if (result.IsFailure)
                {
                    return Result.Fail(result.Error);
                }
            }
            while (true)
            {
                var result = await _communication.Bluetooth.GetPairingStatus(cancellationToken);
                if (result.IsFailure)
                {
                    return Result.Fail(result.Error);
                }

                var response = result.Value;
                if (response is BluetoothControlInfoPairingState state)
                {
                    if (state.State == NEED_CONFIRMATION)
                    {
                        await _communication.Bluetooth.EnterPin(pin, cancellationToken);
                    }

                    if (state.State == PAIRED || state.State == ABORTED)
                    { // Pairing complete
                        // Cleared before reloading because UpdatePairedList only adds missing
                        // addresses; without this, a device the device no longer reports would
                        // stay listed.
                        _currentDevice.Bluetooth.PairedDevices.Clear();
                        await UpdatePairedList(cancellationToken);
                        break;
                    }
                }
                else
                { // Unexpected response
                    return Result.Fail(StaticResources.FailedToPairDevice);
                }

                await Task.Delay(100, cancellationToken);
            }
        }
        finally
        {
            _currentDevice.Bluetooth.Busy = false;
        }

        return Result.Ok();
    }

    /// <summary>
    /// Uses the same Busy guard as pairing. The local list is cleared and reloaded only after the
    /// device command succeeds; on failure it is left as it was.
    /// </summary>
    public async Task<Result> ClearAllPairedList(CancellationToken cancellationToken)
    {
        if (_currentDevice.Bluetooth.Busy)
        {
            return Result.Fail(StaticResources.DeviceIsBusy);
        }

        _currentDevice.Bluetooth.Busy = true;
        try
        {
            {
                var result = await _communication.Bluetooth.ClearAllPairedList(cancellationToken);
                if (result.IsFailure)
                {
                    return Result.Fail(result.Error);
                }
            }
            _currentDevice.Bluetooth.PairedDevices.Clear();
            await UpdatePairedList(cancellationToken);
        }
        finally
        {
            _currentDevice.Bluetooth.Busy = false;
        }

        return Result.Ok();
    }

    /// <summary>
    /// Merges the device's discovered list, keyed by address with the name as value, into
    /// FoundDevices. An address already present (exact ordinal match) is skipped and keeps its
    /// first-seen name. For example, with A1 listed and the device returning A1 and B2, only B2 is
    /// added. A response that is not a device list adds nothing.
    /// </summary>
    private async Task UpdateFoundList(CancellationToken cancellationToken)
    {
        await _communication.Bluetooth.GetDiscoveredList(cancellationToken)
                            .OnSuccess(info =>
                             {
                                 if (info is BluetoothControlInfoDevList list)
                                 {
                                     foreach (var pair in list.List)
                                     {
                                         if (_currentDevice.Bluetooth.FoundDevices.FirstOrDefault(x => string.Equals(x.Address, pair.Key, System.StringComparison.Ordinal)) == null)
                                         {
                                             _currentDevice.Bluetooth.FoundDevices.Add(new FoundDevice
                                                                                       {
                                                                                           Address = pair.Key,
                                                                                           Name    = pair.Value
                                                                                       });
                                         }
                                     }
                                 }
                             });
    }

    /// <summary>
    /// Applies the same add-if-missing rule to PairedDevices; callers clear the list first so that
    /// it mirrors the device.
    /// </summary>
    private async Task UpdatePairedList(CancellationToken cancellationToken)
    {
        await _communication.Bluetooth.GetPairedList(cancellationToken)
                            .OnSuccess(
                                       info =>
                                       {
                                           if (info is BluetoothControlInfoDevList list)
                                           {
                                               foreach (var pair in list.List)
                                               {
                                                   if (_currentDevice.Bluetooth.PairedDevices.FirstOrDefault(x => string.Equals(x.Address, pair.Key, System.StringComparison.Ordinal)) == null)
                                                   {
                                                       _currentDevice.Bluetooth.PairedDevices.Add(new PairedDevice
                                                                                                  {
                                                                                                      Address = pair.Key,
                                                                                                      Name    = pair.Value
                                                                                                  });
                                                   }
                                               }
                                           }
                                       });
    }
}
