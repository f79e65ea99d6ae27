using Communication.Base.DiscoveringServices;
using Communication.Base.DiscoveringServices.Events;
using CommunicationWrapper.Interfaces;
using Configurator.Logging.Base;

namespace CommunicationWrapper.DiscoveringServices;

/// <summary>
/// Discovers serial and Bluetooth ports as one service; each answer about a port reaches the
/// service of its connection type.
/// </summary>
public class DiscoveringServiceFactory : IPortDiscoveringService
{
    private readonly DiscoveringServiceBase[] _services;

    public DiscoveringServiceFactory(ILoggerFactory loggerFactory, string serialDevicesFolder = SerialPortDiscoveringService.DefaultDevicesFolder)
    {
        // Start, stop and notices reach the services in this order: serial first, then Bluetooth.
        _services =
        [
            new SerialPortDiscoveringService(loggerFactory, serialDevicesFolder),
            BluetoothDiscoveringServiceFactory.GetBluetoothDiscoveringService(loggerFactory),
        ];
    }

    /// <summary>
    /// The same observer is subscribed to every service, and disposing the result unsubscribes it
    /// from all of them.
    /// </summary>
    public IDisposable Subscribe(IObserver<PortChangedEventArgs> observer) =>
        new Subscriptions(_services.Select(service => service.Subscribe(observer)).ToArray());

    public void StartDiscoveringService()
    {
        foreach (var service in _services)
        {
            service.StartDiscoveringService();
        }
    }

    public void StopDiscoveringService()
    {
        foreach (var service in _services)
        {
            service.StopDiscoveringService();
        }
    }

    /// <summary>
    /// Every service receives every notice. Nothing here picks the service by connection type.
    /// </summary>
    public void NotifyPortValidity(PortEventArgs e)
    {
        foreach (var service in _services)
        {
            service.NotifyPortValidity(e);
        }
    }

    private sealed class Subscriptions(IDisposable[] subscriptions) : IDisposable
    {
        public void Dispose()
        {
            foreach (var subscription in subscriptions)
            {
                subscription.Dispose();
            }
        }
    }
}
