/*
 * The only member is 0, so any default value reads as AvlDataSending.
 */
namespace Configurator.Shared.DeviceInternalStatuses.Sockets
{
    public enum Sock0Usage
    {
        AvlDataSending = 0
    }
}
