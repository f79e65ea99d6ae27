/*
 * Finds the IMessageTable for a device family, build version and time, and CPU id.
 */
using Configurator.Base.Device;
using Communication.Debug;
namespace Configurator.Shared.Firmware.MessageTables
{
    public interface IMessageTableProvider
    {
        IMessageTable Find(DeviceFamily deviceFamily, string buildVersion, string buildTime, int cpuId);
    }
}
