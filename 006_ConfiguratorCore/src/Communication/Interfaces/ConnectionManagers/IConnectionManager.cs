using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Shared.MessagePublisher;

namespace Configurator.Core.Communication.Interfaces.ConnectionManagers;

/// <summary>
/// Contains all the managers and allows to init and change ones
/// </summary>
public interface IConnectionManager
{
    /// <summary>
    /// Device info management.
    /// This is the most complex manager. It has an <see cref="IConnectionService"/> it grabs valid connection from.
    /// NOTE: currently protocol connections as separate instances is not implemented,
    /// BUT connection can be changed with <see cref="IConnectionManager.Status"/> management changing
    /// the <see cref="ICommandSender"/> of the <see cref="IConnectionService"/>.
    /// </summary>
    IDeviceInfoManagement DeviceInfoManagement { get; }

    /// <summary>
    /// Gets Device connection management interface 
    /// </summary>
    IDeviceConnectManagement DeviceConnect { get; }
    /// <summary>
    /// Gets Files management interface where clients can capture, delete, download files from device 
    /// </summary>
    IFileManagement FileManagement { get; }

    /// <summary>
    /// All work regarding configuration of the device goes through this service.
    /// NOTE: currently protocol connections as separate instances is not implemented,
    /// BUT connection can be changed with <see cref="IConnectionManager.Status"/> management changing
    /// the <see cref="ICommandSender"/> of the <see cref="IConnectionService"/>.
    /// </summary>
    IConfigurationManagement Configuration { get; }

    /// <summary>
    /// Allows direct communication to the device before the connection was established.
    /// NOTE: these commands should not be used in any other cases.
    /// </summary>
    IBluetoothCommands BlueTooth { get; }

    /// <summary>
    /// Contains security commands(e.g. device keywords check, change etc.)
    /// </summary>
    ISecurityManagement Security { get; }

    ///<summary>
    ///Contains device status commands api
    ///</summary>
    IStatusManagement Status { get; }

    /// <summary>
    /// Contains all commands regarding captures from the device.
    /// </summary>
    ICapturingManagement Capturing { get; }

    ///<summary>
    ///Contains ICCID binding commands api
    ///</summary>
    IIccidBindingManagement IccidBinding { get; }

    /// <summary>
    /// Contains all commands which do not belong to the managers on the root
    /// </summary>
    IGenericCommandManagement GenericCommands { get; }

    /// <summary>
    /// Contains the command required to update the device firmware.
    /// </summary>
    IFirmwareUpdateManagement FirmwareUpdate { get; }

    /// <summary>
    /// Gets the terminal hub publisher interface to pass incoming and outgoing data;
    /// </summary>
    ITerminalHubPublisher TerminalHubPublisher { get; }
}
