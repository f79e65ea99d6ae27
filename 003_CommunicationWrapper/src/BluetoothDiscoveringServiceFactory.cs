/*
 * Hands callers the Windows Bluetooth discovering service as its DiscoveringServiceBase base type,
 * building a new instance with the given logger factory on each call.
 */
using Communication.Base.DiscoveringServices;
using Communication.Bluetooth.Windows.DiscoveringServices;
using Configurator.Logging.Base;

namespace CommunicationWrapper
{
    public static class BluetoothDiscoveringServiceFactory
    {
        public static DiscoveringServiceBase GetBluetoothDiscoveringService(ILoggerFactory loggerFactory) =>
            new Communication.Bluetooth.Windows.DiscoveringServices.BluetoothDiscoveringService(loggerFactory);
    }
}
