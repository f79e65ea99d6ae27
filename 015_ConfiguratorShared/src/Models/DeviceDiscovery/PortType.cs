namespace Configurator.Shared.Models.DeviceDiscovery
{
    /// <summary>
    /// Unknown is zero and so the default.
    /// </summary>
    public enum PortType
    {
        Unknown = 0,
        Device,
        Debug,

        // The names other parts read for the same values.
        ComPort = Device,
        DebugPort = Debug
    }
}
