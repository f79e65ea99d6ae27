/*
 * Each group is one bit, so a request mask ORs groups: DeviceInfo | GsmInfo is 0x0005. All sets
 * bits 0 to 15, which covers every listed group.
 */
namespace Configurator.Shared.Conventions
{
    public enum ExtendedStatusDataGroups : ulong
    {
        DeviceInfo = 0x0001,
        GnssInfo = 0x0002,
        GsmInfo = 0x0004,
        BaseIo = 0x0008,
        ObdIo = 0x0010,
        LvCanIo = 0x0020,
        FmsIo = 0x0040,
        ManualCanIo = 0x0080,
        TachographIo = 0x0100,
        BeaconsList = 0x0200,
        All = 0xFFFF,

        // The names other parts read for the same values.
        Everything = All,
        StatusFmb64xCan = FmsIo,
        StatusTco = TachographIo
    }
}
