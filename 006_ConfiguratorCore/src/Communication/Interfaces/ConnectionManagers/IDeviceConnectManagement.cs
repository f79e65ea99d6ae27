using Configurator.Shared.Device;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.Interfaces.ConnectionManagers;

/// <summary>
/// Interface for connect/disconnect actions
/// </summary>
public interface IDeviceConnectManagement
{
    /// <summary>
    /// Initializes 
    /// </summary>
    /// <param name="currentDevice"></param>
    void Initialize(CurrentDevice currentDevice);
    
    /// <summary>
    /// Connects to specified target i.e. port name for serial port
    /// </summary>
    /// <param name="target"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task<Result> Connect(string target, CancellationToken cancellationToken);
    
    /// <summary>
    /// Disconnects from specified target i.e. port name for serial port
    /// </summary>
    /// <param name="target"></param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    Task<Result> Disconnect(string target, CancellationToken cancellationToken);
}
