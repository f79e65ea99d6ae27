namespace Configurator.Shared.Models.DeviceDiscovery;

/// <summary>
/// A port seen by the program and whether a connection holds it.
/// </summary>
public class PortStatus
{
    public PortStatus(string address, PortType type, bool isConnected)
    {
        Address = address;
        Type = type;
        IsConnected = isConnected;
    }

    public string Address { get; }

    public PortType Type { get; }

    public bool IsConnected { get; set; }
}
