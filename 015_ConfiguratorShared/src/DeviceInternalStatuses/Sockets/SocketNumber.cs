namespace Configurator.Shared.DeviceInternalStatuses.Sockets
{
    /// <summary>
    /// Zero through Five map to values 0 to 5.
    /// </summary>
    public enum SocketNumber
    {
        Zero,
        One,
        Two,
        Three,
        Four,
        Five
    }
}
