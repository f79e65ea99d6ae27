namespace Configurator.Shared.DeviceInternalStatuses.Sockets
{
    /// <summary>
    /// Sock0 through Sock5 map to values 0 to 5.
    /// </summary>
    public enum SocketNumber
    {
        Sock0,
        Sock1,
        Sock2,
        Sock3,
        Sock4,
        Sock5
    }
}
