using System.IO.Ports;
using System.Text.RegularExpressions;
using Communication.Base.DiscoveringServices;
using Configurator.Base.Communication;
using Configurator.Logging.Base;

namespace CommunicationWrapper.DiscoveringServices;

/// <summary>
/// Lists the system's serial ports once a second, with the links of the serial devices folder
/// (/dev/serial/by-id unless the settings name another), each named after its USB device and
/// interface ("usb-Maker_Product_Serial-if00"): a device's first interface is its port and the next
/// one its debug port.
/// </summary>
public class SerialPortDiscoveringService : DiscoveringServiceBase
{
    public const string DefaultDevicesFolder = "/dev/serial/by-id";
    private static readonly Regex InterfaceSuffix = new("-if[0-9]+(-port[0-9]+)?$");
    private readonly string _devicesFolder;

    public SerialPortDiscoveringService(ILoggerFactory loggerFactory, string devicesFolder = DefaultDevicesFolder) : base(ConnectionType.Serial, loggerFactory)
    {
        _devicesFolder = devicesFolder;
    }

    protected override int WaitBetweenDiscoveringMs => 1000;

    protected override Task<HashSet<DiscoveredDevice>> DiscoverDeviceListCore(CancellationToken cancellationToken)
    {
        List<DiscoveredDevice> linked;
        try
        {
            linked = (Directory.Exists(_devicesFolder) ? Directory.GetFileSystemEntries(_devicesFolder) : [])
                .Order()
                .GroupBy(link => InterfaceSuffix.Replace(Path.GetFileName(link), ""))
                .Select(device => device.Select(link => new FileInfo(link).ResolveLinkTarget(true)?.FullName ?? link).ToArray())
                .Select(ports => new DiscoveredDevice(ports[0]) { DebugPortAddress = ports.ElementAtOrDefault(1) })
                .ToList();
        }
        catch (IOException)
        {
            // The folder or a link went while it was read (the last device unplugged): the next
            // round reads them again, as an error here would end the discovery.
            linked = [];
        }
        var linkedPorts = linked.SelectMany(device => new[] { device.Address, device.DebugPortAddress });
        return Task.FromResult(SerialPort.GetPortNames().Except(linkedPorts).Select(port => new DiscoveredDevice(port)).Concat(linked).ToHashSet());
    }
}
