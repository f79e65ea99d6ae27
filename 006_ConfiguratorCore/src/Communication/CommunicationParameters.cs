/*
 * Default timeouts in milliseconds: 20 seconds for serial ports, 30 seconds for Bluetooth.
 */
namespace Configurator.Core.Communication;

internal static class CommunicationParameters
{
    public const int DefaultSerialPortTimeoutMs = 20000;
    public const int DefaultBluetoothTimeoutMs  = 30000;
}
