namespace Configurator.Shared.Models.DeviceDiscovery
{
    /// <summary>
    /// Unknown is zero and so the default.
    /// </summary>
    public enum PortType
    {
        Unknown = 0,
        Device,
        Debug
    }
}
