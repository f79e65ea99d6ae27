/*
 * Builds a new WindowsBluetoothLink with the given logger factory on every call and returns it as
 * IStpLink.
 */
using Communication.Base.Interfaces;
using Communication.Bluetooth.Windows.IO;
using Configurator.Logging.Base;

namespace CommunicationWrapper
{
    public static class BluetoothLinkFactory
    {
        public static IStpLink GetBluetoothLink(ILoggerFactory loggerFactory) => new WindowsBluetoothLink(loggerFactory);
    }
}
