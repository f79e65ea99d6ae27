/*
 * Hands out the serial or Bluetooth connection manager for the current or requested connection
 * type, initialized with CurrentDevice. Each successful call re-runs DeviceConnect.Initialize on
 * the chosen manager with the device.
 */
using Configurator.Base.Communication;
using Configurator.Core.Communication.CommandExecutors;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Shared.Device;
using Configurator.Shared.Web;
using EnsureThat;
using static Configurator.StaticResources.Resources;

namespace Configurator.Core.Communication.ConnectionManagers;

public class ConnectionManagerUser : IConnectionManagerUser
{
    private readonly CurrentDevice _currentDevice;
    private readonly IConnectionManager _serialPortManager;
    private readonly IConnectionManager _blueToothManager;

    public ConnectionManagerUser(CurrentDevice currentDevice,
        IConnectionManager serialPortManager,
        IConnectionManager blueToothManager)
    {
        _currentDevice = EnsureArg6.IsNotNull(currentDevice, null, nameof(currentDevice));
        _serialPortManager = EnsureArg6.IsNotNull(serialPortManager, null, nameof(serialPortManager));
        _blueToothManager = EnsureArg6.IsNotNull(blueToothManager, null, nameof(blueToothManager));
    }
    /// <summary>
    /// With initialized true, the device must be initialized and connected by the requested type.
    /// For example, a device on Serial asked for BlueTooth yields InvalidConnection. With
    /// initialized false, the same request initializes and returns the Bluetooth manager. Types
    /// other than Serial and BlueTooth fail in either mode.
    /// </summary>
    public Result<IConnectionManager> Get(bool initialized = true, ConnectionType? connectionType = null)
    {
        var device = _currentDevice;
        var type = connectionType ?? device.ConnectionType;

        if (initialized)
        {
            if (!device.Initialized)
            {
                return Result.Fail<IConnectionManager>(DeviceNotConnected);
            }

            if (device.ConnectionType != type)
            {
                return Result.Fail<IConnectionManager>(InvalidConnection);
            }
        }

        return type switch
        {
            ConnectionType.Serial => InitializeAndReturn(_serialPortManager, device),
            ConnectionType.BlueTooth => InitializeAndReturn(_blueToothManager, device),
            _ => Result.Fail<IConnectionManager>(InvalidConnection)
        };
    }

    private static Result<IConnectionManager> InitializeAndReturn(IConnectionManager connectionManager, CurrentDevice device)
    {
        connectionManager.DeviceConnect.Initialize(device);
        return Result.Ok(connectionManager);
    }
}
