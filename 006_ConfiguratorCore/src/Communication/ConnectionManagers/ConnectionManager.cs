using Communication.Base.Interfaces;
using Configurator.Base.Device;
using Configurator.Core.Communication.ConnectionManagers.Fmb;
using Configurator.Core.Communication.ConnectionManagers.Ft;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Core.Communication.ResponseHandlers;
using Configurator.Core.Communication.ResponseParsers;
using Configurator.Core.Communication.ResponseValidators;
using Configurator.FtCommon;
using Configurator.Logging.Base;
using Configurator.Shared.Asynchronous;
using Configurator.Shared.Communication.Commands.AdvancedCommands;
using Configurator.Shared.Configuration;
using Configurator.Shared.Device;
using Configurator.Shared.MessagePublisher;
using EnsureThat;

namespace Configurator.Core.Communication.ConnectionManagers;

/// <summary>
/// Serves one link with the FMB or the FT family's managers, as the current device's family says.
/// All of them share one link guard; the FT context listens on the link only after an FT device
/// was read on it, as in DeviceRecognizer.
/// </summary>
public sealed class ConnectionManager : IConnectionManager
{
    private readonly CurrentDevice _currentDevice;
    private readonly FtConnectionContext _ftConnectionContext;
    private readonly FamilyManagers _fmb;
    private readonly FamilyManagers _ft;
    /// <summary>
    /// Guards _ftContextStarted, so concurrent DeviceInfoWasRead events cannot start or stop the
    /// context twice.
    /// </summary>
    private readonly Lock _contextLock = new();
    private bool _ftContextStarted;

    public ConnectionManager(IStpLink link, CurrentDevice currentDevice, ITerminalHubPublisher terminalHubPublisher,
        ILoggerFactory loggerFactory, int timeout, IDynamicFeaturesChecker featuresChecker)
    {
        _currentDevice = EnsureArg.IsNotNull(currentDevice, nameof(currentDevice));
        TerminalHubPublisher = EnsureArg.IsNotNull(terminalHubPublisher, nameof(terminalHubPublisher));

        // A single guard instance is handed to every manager of both families, so the FMB and FT
        // paths take turns on the link.
        var linkGuard = new AsyncSemaphoreGuard(loggerFactory);
        _ftConnectionContext = new FtConnectionContext(link, linkGuard, terminalHubPublisher, timeout);
        var deviceInfoManagement = new DeviceInfoManagement(link, linkGuard, loggerFactory, timeout, _ftConnectionContext, featuresChecker);
        // Every device info read decides again. An HwVersion starting with "FT" starts the
        // context; any other value, null included, stops it.
        deviceInfoManagement.DeviceInfoWasRead += (_, args) => SetFtContextStarted(args.DeviceInfo.HwVersion?.StartsWith("FT") is true);
        DeviceInfoManagement = deviceInfoManagement;

        // The FMB managers and the internal commands share this one command factory.
        var commandFactory = new CommandFactory();
        var internalCommands = new FmbInternalCommands(link, commandFactory, loggerFactory, timeout);
        var logInListResponseHandler = new LogInListResponseHandler(new LogInListResponseValidator(), new LogInListResponseParser());
        _fmb = new FamilyManagers(
            new FmbDeviceConnect(link, linkGuard, commandFactory, timeout),
            new FmbFiles(link, linkGuard, commandFactory, internalCommands),
            new FmbConfiguration(link, linkGuard, timeout),
            new FmbBlueTooth(link, linkGuard, commandFactory, internalCommands, timeout),
            new FmbSecurity(link, linkGuard, internalCommands, timeout),
            new FmbStatus(link, linkGuard, commandFactory, internalCommands, currentDevice, loggerFactory, timeout),
            new FmbCapturing(link, linkGuard, commandFactory, internalCommands, timeout),
            new FmbIccidBinding(internalCommands, linkGuard),
            new FmbGenericCommands(link, linkGuard, commandFactory, internalCommands, terminalHubPublisher, logInListResponseHandler, timeout),
            new FmbFirmwareUpdate(link));
        // The FT Bluetooth, capturing and ICCID binding managers take no arguments and do not use
        // the link or the FT context.
        _ft = new FamilyManagers(
            new FtDeviceConnect(_ftConnectionContext),
            new FtFiles(_ftConnectionContext),
            new FtConfiguration(_ftConnectionContext),
            new FtBlueTooth(),
            new FtSecurity(_ftConnectionContext),
            new FtStatus(_ftConnectionContext),
            new FtCapturing(),
            new FtIccidBinding(),
            new FtGenericCommands(_ftConnectionContext),
            new FtFirmwareUpdate(link, _ftConnectionContext, deviceInfoManagement));
    }

    /// <summary>
    /// Device info management is the same for both families and is not switched by Served.
    /// </summary>
    public IDeviceInfoManagement DeviceInfoManagement { get; }

    public IDeviceConnectManagement DeviceConnect => Served.DeviceConnect;

    public IFileManagement FileManagement => Served.FileManagement;

    public IConfigurationManagement Configuration => Served.Configuration;

    public IBluetoothCommands BlueTooth => Served.BlueTooth;

    public ISecurityManagement Security => Served.Security;

    public IStatusManagement Status => Served.Status;

    public ICapturingManagement Capturing => Served.Capturing;

    public IIccidBindingManagement IccidBinding => Served.IccidBinding;

    public IGenericCommandManagement GenericCommands => Served.GenericCommands;

    public IFirmwareUpdateManagement FirmwareUpdate => Served.FirmwareUpdate;

    public ITerminalHubPublisher TerminalHubPublisher { get; }

    /// <summary>
    /// Chosen again on every property access, so a caller holding a returned manager keeps that
    /// family's one after the device changes. With no device features the FMB managers serve.
    /// </summary>
    private FamilyManagers Served => _currentDevice.DeviceFeatures?.Family == DeviceFamily.FtFamily ? _ft : _fmb;

    private void SetFtContextStarted(bool started)
    {
        lock (_contextLock)
        {
            // A repeated state does nothing, so Start and Stop run once per change.
            if (_ftContextStarted == started)
            {
                return;
            }

            if (started)
            {
                _ftConnectionContext.Start();
            }
            else
            {
                _ftConnectionContext.Stop();
            }

            // Set only after Start or Stop returns. If either throws, the state stays as it was
            // and the next event tries again.
            _ftContextStarted = started;
        }
    }

    /// <summary>
    /// Holds one family's managers, so switching families is a single reference choice.
    /// </summary>
    private sealed record FamilyManagers(
        IDeviceConnectManagement DeviceConnect,
        IFileManagement FileManagement,
        IConfigurationManagement Configuration,
        IBluetoothCommands BlueTooth,
        ISecurityManagement Security,
        IStatusManagement Status,
        ICapturingManagement Capturing,
        IIccidBindingManagement IccidBinding,
        IGenericCommandManagement GenericCommands,
        IFirmwareUpdateManagement FirmwareUpdate);
}
