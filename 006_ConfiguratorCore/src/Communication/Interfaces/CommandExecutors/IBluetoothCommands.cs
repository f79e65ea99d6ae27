/*
 * Bluetooth commands sent to the device, on which Bluetooth30Handler builds its scan, pairing and
 * clearing workflows. Most of them return a BluetoothControlInfo whose concrete subtype the caller
 * must test, such as a scan state, a pairing state or a device list keyed by address. GetScanState
 * and GetPairingStatus are polled after the matching start call. The two BLE calls return
 * ResponseValue lists instead.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Communication;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.Interfaces.CommandExecutors;

public interface IBluetoothCommands
{
    Task<Result<BluetoothControlInfo>> EnableDiscoverable(CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> StartScan(CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> StopScan(CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> GetScanState(CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> GetDiscoveredList(CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> GetPairedList(CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> StartPairing(string address, CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> GetPairingStatus(CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> EnterPin(string pin, CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> ClearAllPairedList(CancellationToken cancellationToken);
    Task<Result<BluetoothControlInfo>> ClearPairedByAddress(string address, CancellationToken cancellationToken);
    Task<Result<List<ResponseValue>>> DiscoverBleDevices(CancellationToken cancellationToken);
    /// <summary>
    /// Takes the address as raw bytes, unlike the string addresses used by the pairing calls.
    /// </summary>
    Task<Result<List<ResponseValue>>> GetBleServices(byte[] address, CancellationToken cancellationToken);
}
