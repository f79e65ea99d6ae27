namespace Configurator.Shared.DeviceInternalStatuses.Sockets
{
    /// <summary>
    /// Closed is zero and so the default.
    /// </summary>
    public enum Status
    {
        Closed,
        Open
    }
}
