/*
 * NotOpen is -1, so a default value of 0 means Tcp, not a closed socket.
 */
namespace Configurator.Shared.DeviceInternalStatuses.Sockets
{
    public enum NetworkType
    {
        NotOpen = -1,
        Tcp = 0,
        Udp = 1
    }
}
