using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.Interfaces.CommandExecutors;

/// <summary>
/// A single entry point that groups every command set for the connected device.
/// </summary>
public interface ICommunication
{
    IBluetoothCommands Bluetooth { get; }
    IStatusCommands    Status    { get; }
    ISecurityCommands  Security  { get; }
    IGenericCommands   Generic   { get; }
    IConfigurationCommands Configuration { get; }
    IFileCommands Files { get; }
    IIccidBindingCommands Iccid { get; }
    ICaptureCommands Capture { get; }
    IFirmwareUpdateCommands Firmware { get; }

    /// <summary>
    /// Open the connection with the currently selected device.
    /// </summary>
    /// <returns></returns>
    Task<Result> OnConnectAsyncCommand(bool ignoreInitialization, CancellationToken cancellationToken);

    /// <summary>
    /// Close the connection with currently selected device and perform dispose.
    /// Intended to close the connection after connect command. 
    /// </summary>
    /// <returns></returns>
    Task<Result> OnDisconnectAsyncCommand(CancellationToken cancellationToken);
    /// <summary>
    /// Exposes the connection manager lookup that the command sets share.
    /// </summary>
    public Communication.CommandExecutors.IConnectionManagerUser ConnectionManagerUser { get; }
}
