/*
 * Reads device information from a named port over a given connection type, asynchronously and
 * cancellably, wrapped in a Result.
 */
using System.Threading;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Base.Communication;
using System.Threading.Tasks;
using Configurator.Shared.Device;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.CommandExecutors;

public interface IDeviceRecognizer
{
    Task<Result<DeviceInfo>> GetDeviceInfoFromPortAsync(string port, ConnectionType connectionType, CancellationToken cancellationToken);
}
