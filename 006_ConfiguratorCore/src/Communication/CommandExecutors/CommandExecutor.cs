/*
 * Builds the full set of command executors for one device and wires them to shared objects. A
 * private constructor creates a serial-port and a Bluetooth ConnectionManager. Each public
 * constructor chains to it, sets ConnectionManagerUser and calls InitCommands. InitCommands
 * creates one LinkCancellationToken and one AsyncSemaphoreGuard and hands them, together with
 * ConnectionManagerUser and CurrentDevice, to the executors exposed as properties. Connect and
 * disconnect are delegated to the Internal instance that InitCommands also creates.
 * ConnectionManagerUser must be set before InitCommands, because each executor receives it there.
 */
using Configurator.Core.Communication.ConnectionManagers;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Core.Portation;
using Configurator.Logging.Base;
using Configurator.Shared.Asynchronous;
using Configurator.Shared.Configuration;
using Configurator.Shared.Device;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Web;
using System.Threading;
using System.Threading.Tasks;

namespace Configurator.Core.Communication.CommandExecutors
{
    public sealed class CommandExecutor : ICommunication
    {
        private readonly Interfaces.ConnectionManagers.IConnectionManager _blueToothManager;
        private readonly global::Communication.Debug.IMessageTableLocator _messageTableLocator;
        private readonly Interfaces.ConnectionManagers.IConnectionManager _serialPortManager;

        /// <summary>
        /// Assigned in InitCommands; OnConnectAsyncCommand and OnDisconnectAsyncCommand call
        /// through it, and FirmwareUpdate receives the same instance.
        /// </summary>
        private Internal _internal;

        public CommandExecutor(CurrentDevice currentDevice, IFileStore fileStore, global::Communication.Debug.IMessageTableLocator messageTableLocator,
            ITerminalHubPublisher terminalHubPublisher, ILoggerFactory loggerFactory, IDynamicFeaturesChecker featuresChecker)
            : this(currentDevice, terminalHubPublisher, loggerFactory, featuresChecker)
        {
            // Set before InitCommands, because InitCommands passes _messageTableLocator on to
            // FileManagement.
            _messageTableLocator = messageTableLocator;
            // Combines the two managers built by the private constructor, serial first and
            // Bluetooth second.
            ConnectionManagerUser = new ConnectionManagerUser(currentDevice, _serialPortManager, _blueToothManager);
            InitCommands(currentDevice, fileStore, loggerFactory);
        }

        /// <summary>
        /// This constructor passes portManager in both manager slots, so ConnectionManagerUser uses
        /// it for both roles. The serial and Bluetooth managers from the private constructor are
        /// still created but are not handed to ConnectionManagerUser. _messageTableLocator is not
        /// assigned on this path, so FileManagement receives null.
        /// </summary>
        public CommandExecutor(CurrentDevice currentDevice, Interfaces.ConnectionManagers.IConnectionManager portManager, IFileStore fileStore,
            ILoggerFactory loggerFactory, IDynamicFeaturesChecker featuresChecker)
            : this(currentDevice, portManager.TerminalHubPublisher, loggerFactory, featuresChecker)
        {
            ConnectionManagerUser = new ConnectionManagerUser(currentDevice, portManager, portManager);
            InitCommands(currentDevice, fileStore, loggerFactory);
        }

        private CommandExecutor(CurrentDevice currentDevice, ITerminalHubPublisher terminalHubPublisher, ILoggerFactory loggerFactory,
            IDynamicFeaturesChecker featuresChecker)
        {
            // The two managers differ only in the link they wrap and the numeric argument (20000
            // versus 30000); both share the device, publisher, logger factory and features
            // checker.
            _serialPortManager = new ConnectionManagers.ConnectionManager(CommunicationWrapper.Link.SerialPort(loggerFactory), currentDevice, terminalHubPublisher, loggerFactory, 20000, featuresChecker);
            _blueToothManager = new ConnectionManagers.ConnectionManager(CommunicationWrapper.Link.BlueTooth(loggerFactory), currentDevice, terminalHubPublisher, loggerFactory, 30000, featuresChecker);
        }

        public IConnectionManagerUser ConnectionManagerUser { get; }

        /// <summary>
        /// These executor properties are assigned only in InitCommands, which both public
        /// constructors call.
        /// </summary>
        public IBluetoothCommands Bluetooth { get; private set; }

        public IStatusCommands Status { get; private set; }

        public ISecurityCommands Security { get; private set; }

        public IGenericCommands Generic { get; private set; }

        public IConfigurationCommands Configuration { get; private set; }

        public IFileCommands Files { get; private set; }

        public IIccidBindingCommands Iccid { get; private set; }

        public ICaptureCommands Capture { get; private set; }
        public IFirmwareUpdateCommands Firmware { get; private set; }

        public Task<Result> OnConnectAsyncCommand(bool ignoreInitialization, CancellationToken cancellationToken)
        {
            return _internal.ConnectAsyncCommand(ignoreInitialization, cancellationToken);
        }

        public Task<Result> OnDisconnectAsyncCommand(CancellationToken cancellationToken)
        {
            return _internal.DisconnectAsyncCommand(cancellationToken);
        }

        private void InitCommands(CurrentDevice currentDevice, IFileStore fileStore, ILoggerFactory loggerFactory)
        {
            // One LinkCancellationToken serves Internal and each executor that takes a token;
            // IccidBinding and FirmwareUpdate are built without it.
            var linkCancellationToken = new LinkCancellationToken();
            // The single AsyncSemaphoreGuard is shared by Status, FileManagement and
            // FirmwareUpdate, so these three use the same guard instance.
            var asyncSemaphore = new AsyncSemaphoreGuard(loggerFactory);

            // Internal is created before the executors because FirmwareUpdate is given this
            // instance.
            _internal = new Internal(ConnectionManagerUser, currentDevice, linkCancellationToken);

            Bluetooth = new Bluetooth(ConnectionManagerUser, linkCancellationToken);
            Security = new Security(ConnectionManagerUser, linkCancellationToken, currentDevice);
            Status = new Status(ConnectionManagerUser, linkCancellationToken, asyncSemaphore);
            Generic = new GenericCommands(ConnectionManagerUser, linkCancellationToken, currentDevice);
            Configuration = new Configuration(ConnectionManagerUser, linkCancellationToken, currentDevice, fileStore);
            Files = new FileManagement(ConnectionManagerUser, asyncSemaphore, linkCancellationToken, fileStore, _messageTableLocator, currentDevice);
            Iccid = new IccidBinding(ConnectionManagerUser);
            Capture = new Capturing(ConnectionManagerUser, linkCancellationToken, currentDevice);
            Firmware = new FirmwareUpdate(ConnectionManagerUser, asyncSemaphore, currentDevice, _internal);
        }
    }
}
