namespace Configurator.Shared.DeviceInternalStatuses.Sockets
{
    /// <summary>
    /// One enum serves both socket 2 and socket 3.
    /// </summary>
    public enum Sock23Usage
    {
        DisabledServer = 0,
        BackupServer = 1,
        DuplicateServer = 2,

        // The names other parts read for the same values.
        None = DisabledServer
    }
}
