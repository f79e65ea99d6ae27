/*
 * Bluetooth operations returning Result: scanning starts synchronously but stops asynchronously,
 * devices pair by address and PIN, and are removed by MAC or all at once.
 */
#region Using Directives

using Configurator.Shared.Web;
using System.Collections.Concurrent;
using System.Threading.Tasks;

#endregion

namespace Configurator.Core.Services;

public interface IBluetooth30Service
{
    Result ScanForDevices();

    Task<Result> StopScanForDevices();

    Task<Result> PairDevice(string address, string pin);

    Task<Result> ClearAllPairedList();

    Result RemoveBluetoothDeviceByMac(string mac, string modalName);
}
