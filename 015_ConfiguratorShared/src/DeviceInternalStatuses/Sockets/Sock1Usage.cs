/*
 * None is 0, so a default value means no use; values 1 to 3 name roles.
 */
namespace Configurator.Shared.DeviceInternalStatuses.Sockets
{
    public enum Sock1Usage
    {
        None = 0,
        FirmwareDownloadOld = 1,
        FirmwareDownloadNew = 2,
        DeviceConfiguration = 3
    }
}
