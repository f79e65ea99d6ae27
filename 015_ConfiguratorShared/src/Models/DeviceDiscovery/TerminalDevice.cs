namespace Configurator.Shared.Models.DeviceDiscovery;

/// <summary>
/// A port the terminal can open: a device's own port or its debug port.
/// </summary>
public record TerminalDevice(string Port, PortType PortType);
