/*
 * Picks a link kind for callers: Bluetooth delegates to BluetoothLinkFactory, serial constructs
 * SerialPortLink directly, and each call returns a new link.
 */
using Communication.Base.Interfaces;
using Configurator.Logging.Base;
using CommunicationWrapper.Serial;

namespace CommunicationWrapper
{
    public static class Link
    {
        public static IStpLink BlueTooth(ILoggerFactory loggerFactory) => BluetoothLinkFactory.GetBluetoothLink(loggerFactory);
        
        public static IStpLink SerialPort(ILoggerFactory loggerFactory) => new SerialPortLink(loggerFactory);
    }
}
