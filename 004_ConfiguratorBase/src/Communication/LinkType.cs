namespace Configurator.Base.Communication;

/// <summary>
/// The kind of link a device is talked to over.
/// </summary>
public enum LinkType
{
    COM,
    Bluetooth
}
