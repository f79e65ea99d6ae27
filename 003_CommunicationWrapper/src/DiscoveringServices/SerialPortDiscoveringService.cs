using System.IO.Ports;
using Communication.Base.DiscoveringServices;
using Configurator.Base.Communication;
using Configurator.Logging.Base;

namespace CommunicationWrapper.DiscoveringServices;

/// <summary>
/// Lists the system's serial ports once a second.
/// </summary>
public class SerialPortDiscoveringService : DiscoveringServiceBase
{
    public SerialPortDiscoveringService(ILoggerFactory loggerFactory) : base(ConnectionType.Serial, loggerFactory)
    {
    }

    protected override int WaitBetweenDiscoveringMs => 1000;

    protected override Task<HashSet<DiscoveredDevice>> DiscoverDeviceListCore(CancellationToken cancellationToken) =>
        Task.FromResult(SerialPort.GetPortNames().Select(port => new DiscoveredDevice(port)).ToHashSet());
}
