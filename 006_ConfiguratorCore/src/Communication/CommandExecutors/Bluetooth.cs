/*
 * Exposes the device's Bluetooth and BLE operations through IBluetoothCommands by forwarding each
 * request to the BlueTooth member of the connection manager. Every method follows the same path.
 * It asks _connectionManager.Get(true) for the manager, chains the device call with OnSuccess, and
 * hands that call a token that the shared LinkCancellationToken derives from the caller's token.
 * The class keeps no state beyond its two injected references, so it imposes no order on its own
 * calls.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Base.Communication;
using Configurator.Base.Functional;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Shared.Communication;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.CommandExecutors;

internal class Bluetooth : IBluetoothCommands
{
    private readonly IConnectionManagerUser _connectionManager;
    /// <summary>
    /// The same LinkCancellationToken instance is given to every executor that takes one in
    /// CommandExecutor.InitCommands, so this object is shared across them rather than private to
    /// Bluetooth.
    /// </summary>
    private readonly LinkCancellationToken _linkCancellationToken;

    public Bluetooth(IConnectionManagerUser connectionManager, LinkCancellationToken linkCancellationToken)
    {
        _connectionManager = connectionManager;
        _linkCancellationToken = linkCancellationToken;
    }

    /// <summary>
    /// The linked token is requested inside the OnSuccess lambda, so _linkCancellationToken.Get
    /// runs only when that lambda is invoked, after Get(true) has produced its result; every method
    /// below uses this same layout.
    /// </summary>
    public Task<Result<BluetoothControlInfo>> EnableDiscoverable(CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true)
            .OnSuccess(cm => cm.BlueTooth.EnableDiscoverable(_linkCancellationToken.Get(cancellationToken).Token));
    }

    public Task<Result<BluetoothControlInfo>> StartScan(CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true)
            .OnSuccess(cm => cm.BlueTooth.StartScan(_linkCancellationToken.Get(cancellationToken).Token));
    }

    public Task<Result<BluetoothControlInfo>> StopScan(CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true)
            .OnSuccess(cm => cm.BlueTooth.StopScan(_linkCancellationToken.Get(cancellationToken).Token));
    }

    public Task<Result<BluetoothControlInfo>> GetScanState(CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true)
            .OnSuccess(cm => cm.BlueTooth.GetScanState(_linkCancellationToken.Get(cancellationToken).Token));
    }

    public Task<Result<BluetoothControlInfo>> GetDiscoveredList(CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true)
            .OnSuccess(cm => cm.BlueTooth.GetDiscoveredList(_linkCancellationToken.Get(cancellationToken).Token));
    }

    public Task<Result<BluetoothControlInfo>> GetPairedList(CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true)
            .OnSuccess(cm => cm.BlueTooth.GetPairedList(_linkCancellationToken.Get(cancellationToken).Token));
    }

    /// <summary>
    /// The address string is forwarded as given, with no format or null check in this class.
    /// </summary>
    public Task<Result<BluetoothControlInfo>> StartPairing(string address, CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true)
            .OnSuccess(cm => cm.BlueTooth.StartPairing(address, _linkCancellationToken.Get(cancellationToken).Token));
    }

    public Task<Result<BluetoothControlInfo>> GetPairingStatus(CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true)
            .OnSuccess(cm => cm.BlueTooth.GetPairingStatus(_linkCancellationToken.Get(cancellationToken).Token));
    }

    /// <summary>
    /// The pin is passed through unchanged, with no check here, the same way StartPairing passes
    /// the address.
    /// </summary>
    public Task<Result<BluetoothControlInfo>> EnterPin(string pin, CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true).OnSuccess(cm => cm.BlueTooth.EnterPin(pin, _linkCancellationToken.Get(cancellationToken).Token));
    }

    public Task<Result<BluetoothControlInfo>> ClearAllPairedList(CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true)
            .OnSuccess(cm => cm.BlueTooth.ClearAllPairedList(_linkCancellationToken.Get(cancellationToken).Token));
    }

    public Task<Result<BluetoothControlInfo>> ClearPairedByAddress(string address, CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true)
            .OnSuccess(cm => cm.BlueTooth.ClearPairedByAddress(address, _linkCancellationToken.Get(cancellationToken).Token));
    }

    /// <summary>
    /// The BLE methods return ResponseValue lists instead of BluetoothControlInfo, so callers read
    /// the entries themselves.
    /// </summary>
    public Task<Result<List<ResponseValue>>> DiscoverBleDevices(CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true)
            .OnSuccess(cm => cm.BlueTooth.DiscoverBleDevices(_linkCancellationToken.Get(cancellationToken).Token));
    }

    /// <summary>
    /// Unlike the classic pairing calls, the BLE address arrives as a byte array, and this method
    /// hands on that same array reference.
    /// </summary>
    public Task<Result<List<ResponseValue>>> GetBleServices(byte[] address, CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true).OnSuccess(cm => cm.BlueTooth.GetBleServices(address, _linkCancellationToken.Get(cancellationToken).Token));
    }
}
