namespace Configurator.Base.Communication;

/// <summary>
/// How a device is reached: a serial port or a Bluetooth address.
/// </summary>
public enum ConnectionType
{
    Serial,
    BlueTooth
}
