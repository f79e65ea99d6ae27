using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Configurator.Shared.Device;
using Configurator.Shared.Models.DeviceStatus.StatusFormatters;
using Configurator.StaticResources;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.Shared.Models.DeviceStatus;

public record StorageData(long UsedExtStorage, long TotalExtStorage, string StorageState);

public record BatteryStatusData(string Title, int Percent);

public class DoutInfo
{
    public int Id { get; set; }
    public int State { get; set; }
}

public class DeviceInformationData
{
    public string DeviceName { get; set; }
    public string DeviceImei { get; set; }
    public string FirmwareVersion { get; set; }
    public string RtcTime { get; set; }
    public string UpTime { get; set; }
    public string LastStartTime { get; set; }
    public string PowerVoltage { get; set; }
    public string BatteryVoltage { get; set; }
    public List<StorageData> StorageData { get; set; }
    public BatteryStatusData BatteryStatus { get; set; }

    public DeviceInformationData()
    {
    }

    /// <summary>
    /// The last start is the device clock less its uptime; voltages are shown in volts.
    /// </summary>
    public DeviceInformationData(DeviceInfoStatus status)
    {
        DeviceName = status.DeviceName;
        DeviceImei = status.DeviceImei;
        FirmwareVersion = status.FirmwareVersion;
        RtcTime = TimeStatusFormatter.TimestampTime(status.RtcTimeSeconds);
        UpTime = TimeStatusFormatter.Duration(status.UpTimeSeconds);
        // Start time is the clock less the uptime. For example, RTC 1,000,000 s with uptime 3,600
        // s gives 996,400 s.
        LastStartTime = TimeStatusFormatter.TimestampTime(status.RtcTimeSeconds - status.UpTimeSeconds);
        PowerVoltage = Volts(status.PowerVoltageMv);
        BatteryVoltage = Volts(status.BatteryVoltageMv);
        // A null storage list gives an empty one. Used space is total minus free; for example,
        // 8,000 total and 3,000 free gives 5,000 used.
        StorageData = (status.StorageStatuses ?? new List<StorageStatus>())
            .Select(s => new StorageData(s.TotalExtStorageB - s.FreeExtStorageB, s.TotalExtStorageB, s.StorageState))
            .ToList();

        // FMB counts only BatteryStatus 1 as charging and FT only ChargerCharging. Any other
        // status type is shown as not charging.
        var charging = status switch
        {
            FmbDeviceInfoStatus fmb => fmb.BatteryStatus == 1,
            FtDeviceInfoStatus ft => ft.ChargerStatus == STParamPowerSubsystem.Types.ChargerStatus.ChargerCharging,
            _ => false
        };
        // 255 means the level is not known and is shown as 0%.
        var percent = status.BatteryStatusPercent == 255 ? 0 : status.BatteryStatusPercent;
        // The title is the localized charging text followed by the percent, for example "<Charging
        // text> 80%".
        BatteryStatus = new BatteryStatusData($"{(charging ? Resources.Charging : Resources.NotCharging)} {percent}%", percent);
    }

    /// <summary>
    /// Invariant culture keeps the dot as decimal mark. For example, 4200 mV gives "4.20 V".
    /// </summary>
    private static string Volts(int millivolts) => $"{(millivolts / 1000.0).ToString("0.00", CultureInfo.InvariantCulture)} V";
}

public class GnssLocationInformationData
{
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public double Altitude { get; set; }
    public float Speed { get; set; }
    public float Angle { get; set; }
    public float? Hdop { get; set; }
    public float? Pdop { get; set; }

    public GnssLocationInformationData()
    {
    }

    /// <summary>
    /// Speed is in km/h; FT reports metres per second and is converted.
    /// </summary>
    public GnssLocationInformationData(GnssLocationStatus status)
    {
        Latitude = status.Latitude;
        Longitude = status.Longitude;
        Altitude = status.AltitudeMeters;
        Angle = status.AngleDegrees;
        // Hdop and Pdop stay null for FT and other types. Speed stays 0 for status types not
        // listed.
        switch (status)
        {
            case FmbGnssLocationStatus fmb:
                Speed = fmb.SpeedKmH;
                Hdop = fmb.Hdop;
                Pdop = fmb.Pdop;
                break;
            case FtGnssLocationStatus ft:
                // For example, 10 m/s gives 36 km/h.
                Speed = ft.SpeedMetersPerSecond * 3.6f;
                break;
        }
    }
}

public class GnssStatusInformationData
{
    public byte FixStatus { get; set; }
    public string FixTime { get; set; }
    public long GnssPackets { get; set; }
    public int GpsVisible { get; set; }
    public int GalileoVisible { get; set; }
    public int GlonassVisible { get; set; }
    public int BeiDouVisible { get; set; }
    public int IrnssVisible { get; set; }
    public int TotalVisible { get; set; }
    public int GpsInUse { get; set; }
    public int GalileoInUse { get; set; }
    public int GlonassInUse { get; set; }
    public int BeiDouInUse { get; set; }
    public int IrnssInUse { get; set; }
    public int TotalInUse { get; set; }

    public GnssStatusInformationData()
    {
    }

    public GnssStatusInformationData(GnssStatus status)
    {
        FixStatus = status.FixStatus;
        GnssPackets = status.GnssPacketsCount;
        GpsVisible = status.GpsVisibleCount;
        GalileoVisible = status.GalileoVisibleCount;
        GlonassVisible = status.GlonassVisibleCount;
        BeiDouVisible = status.BeiDouVisibleCount;
        IrnssVisible = status.IrnssVisibleCount;
        TotalVisible = status.TotalVisibleCount;
        GpsInUse = status.GpsInUseCount;
        GalileoInUse = status.GalileoInUseCount;
        GlonassInUse = status.GlonassInUseCount;
        BeiDouInUse = status.BeiDouInUseCount;
        IrnssInUse = status.IrnssInUseCount;
        TotalInUse = status.TotalInUseCount;
        // FT divides with long integers, so 2,500 ms shows as 2 s. Other status types leave
        // FixTime null.
        FixTime = status switch
        {
            FmbGnssStatus fmb => TimeStatusFormatter.Duration(fmb.FixTimeSeconds),
            FtGnssStatus ft => TimeStatusFormatter.Duration(ft.TimeToLastFixMs / 1000),
            _ => null
        };
    }
}

public class SimSecurityInformationData
{
    public int ActiveSim { get; set; }
    public string Sim1Status { get; set; }
    public string Sim2Status { get; set; }
    public int ActiveSimRetryLeft { get; set; }
    public long? SimImsi { get; set; }

    public SimSecurityInformationData()
    {
    }

    /// <summary>
    /// SIM states come from the device info reply; the active SIM from the status when it has one.
    /// </summary>
    public SimSecurityInformationData(SimSecurityStatus status, DeviceInfo deviceInfo)
    {
        // A null device info gives SIM 0, null SIM states and 0 retries. The status below then
        // overrides ActiveSim for FMB and FT.
        ActiveSim = deviceInfo?.ActiveSim ?? 0;
        Sim1Status = deviceInfo?.Sim1Status;
        Sim2Status = deviceInfo?.Sim2Status;
        ActiveSimRetryLeft = deviceInfo?.ActiveSimRetryLeft ?? 0;
        switch (status)
        {
            case FmbSimSecurityStatus fmb:
                ActiveSim = fmb.ActiveSimIndex;
                // Only FMB supplies an IMSI. It stays null otherwise.
                SimImsi = fmb.SimImsi;
                break;
            case FtSimSecurityStatus ft:
                ActiveSim = (int)ft.ActiveSimIndex;
                break;
        }
    }
}
