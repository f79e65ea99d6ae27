/*
 * Bluetooth operations: starting and stopping a scan, pairing with an address using a pin, and
 * clearing all pairings.
 */
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Web;

namespace Configurator.Core.Bluetooth;

public interface IBluetooth30Handler
{
    Result ScanForDevices(CancellationToken cancellationToken);
    Task<Result> StopScan(CancellationToken cancellationToken);
    Task<Result> PairDevice(string address, string pin, CancellationToken cancellationToken);
    Task<Result> ClearAllPairedList(CancellationToken cancellationToken);
}
