using Configurator.Shared.Conventions;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.Shared.Models.DeviceStatus;

public record FmbDeviceInfoStatus : DeviceInfoStatus
{
    /// <summary>
    /// DeviceInformationData reads 1 as charging and every other value as not charging.
    /// </summary>
    public byte BatteryStatus { get; set; }
    public bool WorksFromBatteryOnly { get; set; }
    public System.Version ProtocolVersion { get; set; }
    public StatusProtocolFeatures StatusProtocolFeatures { get; set; }
}

public record FtDeviceInfoStatus : DeviceInfoStatus
{
    public STParamPowerSubsystem.Types.ChargerStatus ChargerStatus { get; set; }
}

public record FtCellularStatus : CellularStatus
{
    public STParamModemStatus.Types.ModemPowerState ModemPowerState { get; set; }
    public STParamModemStatus.Types.ModemSignalLevel SignalLevelStatus { get; set; }
    public string ModemVersion { get; set; }
}

public record FmbGnssLocationStatus : GnssLocationStatus
{
    public float SpeedKmH { get; set; }
    public float Hdop { get; set; }
    public float Pdop { get; set; }
}

public record FtGnssLocationStatus : GnssLocationStatus
{
    /// <summary>
    /// Metres per second. GnssLocationInformationData multiplies by 3.6 to show km/h.
    /// </summary>
    public float SpeedMetersPerSecond { get; set; }
}

public record FmbGnssStatus : GnssStatus
{
    public byte ModuleStatus { get; set; }
    public int FixTimeSeconds { get; set; }
}

public record FtGnssStatus : GnssStatus
{
    public STParamGNSSModuleStatus.Types.GNSSModuleStatus ModuleStatus { get; set; }
    /// <summary>
    /// Milliseconds. Only TimeToLastFixMs is shown, cut to whole seconds.
    /// </summary>
    public long TimeToFirstFixMs { get; set; }
    public long TimeToLastFixMs { get; set; }
    public string GnssVersion { get; set; }
}

public record FmbSimSecurityStatus : SimSecurityStatus
{
    public byte ActiveSimIndex { get; set; }
    public long SimImsi { get; set; }
}

public record FtSimSecurityStatus : SimSecurityStatus
{
    /// <summary>
    /// A slot enum rather than a byte. It is shown as its integer value.
    /// </summary>
    public ModemSIMStatuses.Types.ModemSIMSlot ActiveSimIndex { get; set; }
    public ModemSIMStatuses.Types.ModemSIMStatus[] SimStatuses { get; set; }
}

public record FtDeviceStatus : CommonDeviceStatus
{
}
