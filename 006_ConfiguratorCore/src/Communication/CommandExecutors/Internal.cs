/*
 * Connects and disconnects the current device and keeps its Initialized, Connected and Connecting
 * flags in step with the outcome. A connect on an already connected device first runs the same
 * disconnect path. That path cancels the shared link token before disconnecting, so linked
 * in-flight commands end first. The next Get on LinkCancellationToken then builds a fresh source,
 * so the new connection's commands are not born cancelled.
 */
using Configurator.Base.Communication;
using Configurator.Base.Functional;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Shared.Device;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Core.Communication.CommandExecutors;

internal class Internal
{
    private readonly IConnectionManagerUser _connectionManager;
    private readonly CurrentDevice _currentDevice;
    private readonly LinkCancellationToken _linkCancellationToken;

    public Internal(IConnectionManagerUser connectionManager, CurrentDevice currentDevice,
        LinkCancellationToken linkCancellationToken)
    {
        _connectionManager = connectionManager;
        _currentDevice = currentDevice;
        _linkCancellationToken = linkCancellationToken;
    }

    /// <summary>
    /// Connect with currently selected device (_context.CurrentDevice). Will fail if no device is selected.
    /// </summary>
    public async Task<Result> ConnectAsyncCommand(bool ignoreInitialization, CancellationToken cancellationToken)
    {
        // ignoreInitialization lets a caller connect a device that has not been initialised;
        // otherwise it fails before any flag changes.
        if (!_currentDevice.Initialized && !ignoreInitialization)
            return Result.Fail<DeviceInfo>(Resources.DeviceNotConnected);

        try
        {
            // Connecting stays true for the whole attempt and is reset in finally, even if the
            // connect or the preceding disconnect throws.
            _currentDevice.Connecting = true;

            if (_currentDevice.Connected)
                await DisconnectInternal(cancellationToken);

            // On success both Initialized and Connected are set; on failure only Initialized is
            // cleared. Connected is left unchanged there, though a prior disconnect will already
            // have cleared it.
            var connectionResult = await _connectionManager.Get(false, _currentDevice.ConnectionType)
                .OnSuccess(connectionManager =>
                    connectionManager.DeviceConnect.Connect(_currentDevice.Port, _linkCancellationToken.Get(cancellationToken).Token))
                .OnSuccess(() =>
                {
                    _currentDevice.Initialized = true;
                    _currentDevice.Connected = true;
                })
                .OnFailure(() => { _currentDevice.Initialized = false; })
                .ConfigureAwait(false);

            return connectionResult;
        }
        finally
        {
            _currentDevice.Connecting = false;
        }
    }

    /// <summary>
    /// Disconnect with currently selected device (_context.CurrentDevice). Will fail if no device is selected.
    /// </summary>
    public async Task<Result> DisconnectAsyncCommand(CancellationToken cancellationToken)
    {
        if (!_currentDevice.Initialized)
            return Result.Fail(Resources.DeviceNotConnected);

        return await DisconnectInternal(cancellationToken);
    }

    private async Task<Result> DisconnectInternal(CancellationToken cancellationToken)
    {
        // Cancelling first ends every operation holding a linked token, before the port is closed.
        _linkCancellationToken.Cancel();

        // OnBoth resets both flags and clears the hardware option values whether or not Disconnect
        // succeeded, so the device always ends up marked disconnected.
        var result = await _connectionManager.Get(false).OnSuccess(cm =>
                cm.DeviceConnect.Disconnect(_currentDevice.Port, cancellationToken))
            .OnBoth(() =>
            {
                _currentDevice.Connected = false;
                _currentDevice.Initialized = false;
                _currentDevice.HardwareInfo.HardwareOptionValues.Clear();
            });

        return result;
    }
}
