using System;

namespace Configurator.Shared.Conventions
{
    /// <summary>
    /// Members are masks, not positions; bits without a member are left unnamed here.
    /// </summary>
    [Flags]
    public enum StatusProtocolFeatures : ulong
    {
        /// <summary>
        /// None is zero, so HasFlag(None) is always true.
        /// </summary>
        None = 0x00,
        StatusProtocol10Commands = 0x01,
        BleScanEnabled = 0x02,
        Maintenance = 0x04,
        Mqtt = 0x08,
        DallasTemperatureSensors = 0x10,
        GnssSatellites = 0x100,
        LogInList = 0x200,
        FmsCommands = 0x400,
        ExtendedStatusData = 0x800,
        LvCanObdPresence = 0x2000,
        DynamicDouts = 0x4000,

        /// <summary>
        /// Bit 16 and bit 17.
        /// </summary>
        FileUploadByPathSupported = 0x10000,
        FileInfoRequestSupported = 0x20000,

        //21-Is the LVCAN auto scanning enabled
        CanAutoScanEnabled = 0x200000,
        //23-Check TSM connection functionality enabled
        CheckTsmConnectionEnabled = 0x800000,

        // 24 - TST100 locking functionality
        Tst100LockFunctionality = 0x1000000,
        //25 - Iccid Binding Supported
        IccidBindingSupported = 0x2000000,

        // 26 - ResetSpecId status enabled
        ResetSpecId = 0x4000000,
    }
}
