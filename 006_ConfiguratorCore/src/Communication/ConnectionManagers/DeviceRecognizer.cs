/*
 * Reads device information from a port by connection type, keeping one private connection manager
 * per link kind. Within each manager, an FtConnectionContext and a DeviceInfoManagement share one
 * AsyncSemaphoreGuard. Each time device info is read, the context is started or stopped according
 * to the reported hardware version. Disposing the recognizer stops both contexts.
 */
using Communication.Base.Interfaces;
using Configurator.Base.Communication;
using Configurator.Base.Functional;
using Configurator.Core.Communication.ConnectionManagers;
using Configurator.Core.Communication.CommandExecutors;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.FtCommon;
using Configurator.Logging.Base;
using Configurator.Shared.Asynchronous;
using Configurator.Shared.Configuration;
using Configurator.Shared.Device;
using Configurator.Shared.MessagePublisher;
using Configurator.Shared.Web;
using System;
using System.Threading;
using System.Threading.Tasks;

#nullable enable
namespace Configurator.Core.Communication.ConnectionManagers;

public sealed class DeviceRecognizer : IDeviceRecognizer, IDisposable
{
    private readonly ConnectionManager _serialPortManager;
    private readonly ConnectionManager _blueToothManager;

    public DeviceRecognizer(IDynamicFeaturesChecker featuresChecker, ILoggerFactory loggerFactory, ITerminalHubPublisher terminalHub)
    {
        // When the FOTA_TESTING flag is set, a dummy logger factory replaces the given one for
        // both links and both managers.
        loggerFactory = featuresChecker.HasFeatureFlag(DynamicFeature.FOTA_TESTING) 
            ? DummyLoggerFactoryProvider.Provide()
            : loggerFactory;

        // The same value goes to both the context and the device-info reader; Bluetooth gets 30000
        // against 20000 for serial.
        _serialPortManager = new(
            CommunicationWrapper.Link.SerialPort(loggerFactory),
            loggerFactory,
            featuresChecker,
            terminalHub,
            20000);

        _blueToothManager = new(
            CommunicationWrapper.Link.BlueTooth(loggerFactory),
            loggerFactory,
            featuresChecker,
            terminalHub,
            30000);
    }

    public Task<Result<DeviceInfo>> GetDeviceInfoFromPortAsync(string port, ConnectionType connectionType, CancellationToken cancellationToken)
    {
        // For an unknown connection type, the failed Result is returned and no port is read.
        return Get(connectionType)
            .OnSuccess(cm => cm.DeviceInfoManagement.GetDeviceInfoFromPort(port, cancellationToken, $"{nameof(GetDeviceInfoFromPortAsync)}"));
    }

    private Result<ConnectionManager> Get(ConnectionType connectionType) =>
        connectionType switch
        {
            ConnectionType.Serial => Result.Ok(_serialPortManager),
            ConnectionType.BlueTooth => Result.Ok(_blueToothManager),
            _ => Result.Fail<ConnectionManager>($"Invalid connection type: ${connectionType}")
        };

    public void Dispose()
    {
        _serialPortManager?.Dispose();
        _blueToothManager?.Dispose();
    }
    private sealed class ConnectionManager : IDisposable
    {
        private readonly FtConnectionContext? _ftConnectionContext;
        /// <summary>
        /// True while the context is stopped. It starts false, so the first SetupFmbCommunication
        /// call in the constructor really stops the context.
        /// </summary>
        private bool _isFmbCommunicationSetup;

        public DeviceInfoManagement DeviceInfoManagement { get; }

        public ConnectionManager(IStpLink link,
            ILoggerFactory loggerFactory,
            IDynamicFeaturesChecker featuresChecker,
            ITerminalHubPublisher terminalHub,
            int timeout)
        {
            var semaphore = new AsyncSemaphoreGuard(loggerFactory);

            _ftConnectionContext = new(link, semaphore, terminalHub, timeout);

            DeviceInfoManagement = new(link, semaphore, loggerFactory, timeout, _ftConnectionContext, featuresChecker);
            DeviceInfoManagement.DeviceInfoWasRead += DeviceInfoManagement_DeviceInfoWasRead;

            // Each manager starts with its context stopped until a read reports an "FT" hardware
            // version.
            SetupFmbCommunication();
        }

        public void Dispose()
        {
            _ftConnectionContext?.Stop();
        }

        private void DeviceInfoManagement_DeviceInfoWasRead(object? sender, Interfaces.ConnectionManagers.DeviceInfoEventArgs? diArgs)
        {
            // A hardware version starting with "FT" starts the context. Any other version, or
            // missing args or info, stops it. The flag makes each switch happen only on a change:
            // two "FT" reads in a row start it once.
            if (diArgs?.DeviceInfo?.HwVersion?.StartsWith("FT") is true)
            {
                SetupFtCommunication();
            }
            else
            {
                SetupFmbCommunication();
            }
        }

        private void SetupFmbCommunication()
        {
            if (_isFmbCommunicationSetup)
            {
                return;
            }

            // The field is assigned in the constructor before this first call, so it is not null
            // here.
            _ftConnectionContext!.Stop();

            _isFmbCommunicationSetup = true;
        }

        private void SetupFtCommunication()
        {
            if (!_isFmbCommunicationSetup)
            {
                return;
            }

            _ftConnectionContext!.Start();

            _isFmbCommunicationSetup = false;
        }
    }
}
