namespace Configurator.Shared.Models.Enums
{
    /// <summary>
    /// Values follow declaration order from zero.
    /// </summary>
    public enum PortAvailabilityEventType
    {
        Arrived,
        Connected,
        Disconnected,
        Removed,

        // The names other parts read for the same values.
        Added = Arrived
    }
}
