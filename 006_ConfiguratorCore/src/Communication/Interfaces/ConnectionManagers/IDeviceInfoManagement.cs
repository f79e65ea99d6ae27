using Configurator.Shared.Device;
using Configurator.Shared.Exceptions;
using Configurator.Shared.Web;
using System.Runtime.CompilerServices;

namespace Configurator.Core.Communication.Interfaces.ConnectionManagers;

/// <summary>
/// Management for device configuration related commands. 
/// </summary>
public interface IDeviceInfoManagement
{
    /// <summary>
    /// Event is raised when the device information is read.
    /// </summary>
    event EventHandler<DeviceInfoEventArgs> DeviceInfoWasRead;

    /// <summary>
    /// Gets the information about device with all known identifications 
    /// </summary>
    /// <param name="readFtAuthorization">If set true then the authorization info is read also, otherwise not</param>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    /// <exception cref="NoDeviceConnectionException">They is no connection to device</exception>
    Task<Result<DeviceInfo>> GetDeviceInfo(bool readFtAuthorization, CancellationToken cancellationToken);

    /// <summary>
    /// Gets full device info, on specific port.
    /// </summary>
    /// <param name="target"></param>
    /// <param name="cancellationToken"></param>
    /// <param name="caller"></param>
    /// <returns></returns>
    Task<Result<DeviceInfo>> GetDeviceInfoFromPort(string target, CancellationToken cancellationToken, [CallerMemberName] string caller = "");

    /// <summary>
    /// Gets Factory device information with all known identifications 
    /// </summary>
    /// <param name="cancellationToken"></param>
    /// <returns></returns>
    /// <exception cref="NoDeviceConnectionException">They is no connection to device</exception>
    Task<Result<DeviceInfo>> GetFtDeviceInfo(CancellationToken cancellationToken);
}
