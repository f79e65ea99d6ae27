namespace Configurator.Shared.DeviceInternalStatuses.Sockets
{
    /// <summary>
    /// None is zero and so the default.
    /// </summary>
    public enum Status
    {
        None,
        Up
    }
}
