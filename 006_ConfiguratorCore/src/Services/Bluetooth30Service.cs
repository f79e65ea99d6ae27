using Configurator.Core.Bluetooth;
using Configurator.Shared.Device;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Core.Services;

/// <summary>
/// Bluetooth 3.0 scan and pairing on the connected device through its handler, plus removal of a
/// configured device from the shown list.
/// </summary>
public class Bluetooth30Service : IBluetooth30Service
{
    private readonly IBluetooth30Handler _handler;
    private readonly CurrentDevice _currentDevice;

    public Bluetooth30Service(IBluetooth30Handler handler, CurrentDevice currentDevice)
    {
        _handler = handler;
        _currentDevice = currentDevice;
    }

    /// <summary>
    /// The handler calls are made with no cancellation, so they cannot be stopped from here.
    /// </summary>
    public Result ScanForDevices() => _handler.ScanForDevices(CancellationToken.None);

    public Task<Result> StopScanForDevices() => _handler.StopScan(CancellationToken.None);

    public Task<Result> PairDevice(string address, string pin) => _handler.PairDevice(address, pin, CancellationToken.None);

    public Task<Result> ClearAllPairedList() => _handler.ClearAllPairedList(CancellationToken.None);

    /// <summary>
    /// Removes every entry in the named modal with that MAC, compared case-insensitively. Fails
    /// when nothing was removed, so removing the same device twice fails the second time.
    /// </summary>
    public Result RemoveBluetoothDeviceByMac(string mac, string modalName)
    {
        var removed = _currentDevice.Bluetooth.BluetoothDevices.RemoveAll(device =>
            device.ModalName == modalName && string.Equals(device.MacAddress, mac, StringComparison.OrdinalIgnoreCase));
        return removed > 0 ? Result.Ok() : Result.Fail(Resources.InvalidBluetoothAddress);
    }
}
