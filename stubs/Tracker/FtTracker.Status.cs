// Stands in for an FT tracker's live status: its power, storage, GNSS, modem, SIM, socket and I/O
// reports, held in the tracker's state, and its clock, whose time and uptime every report gives
// anew.
using Jalterex.Tms.ProtoMessages;
using static Jalterex.Tms.ProtoMessages.STParamIOElements.Types;
using Storage = Jalterex.Tms.ProtoMessages.STParamStorageStatus.Types.StorageStatus;

namespace Tracker;

public partial class TrackerState
{
    /// <summary>
    /// The FT tracker's status reports but its name, versions and time.
    /// </summary>
    public List<STParameter> StatusReport { get; } = new();
}

public partial class FtTracker
{
    /// <summary>
    /// What the tracker has to show and give from its start: its status reports and log files.
    /// </summary>
    public static TrackerState AddLiveData(TrackerState state)
    {
        AddStatusReport(state);
        AddDumpFiles(state);
        return state;
    }

    /// <summary>
    /// A tracker with a fix, on the network, with one SIM, on outside power, its ignition on and not
    /// moving (the I/O values go by the AVL ids of the configuration's items).
    /// </summary>
    private static void AddStatusReport(TrackerState state) => state.StatusReport.AddRange(
    [
        new() { Power = new STParamPowerSubsystem { PowerVoltageMv = 12600, BatteryVoltageMv = 4100, BatteryChargePct = 95, ChargerStatus = STParamPowerSubsystem.Types.ChargerStatus.ChargerCharging } },
        new() { Storage = new STParamStorageStatus { Storages = { new Storage { Type = Storage.Types.StorageType.StorageInternal, Status = Storage.Types.StoragePresence.StoragePresent, FreeSpaceBytes = 6 << 20, TotalSpaceBytes = 8 << 20 } } } },
        new() { GnssStatus = new STParamGNSSModuleStatus { Fix = true, Status = STParamGNSSModuleStatus.Types.GNSSModuleStatus.GnssStatusOn, TtffMs = 31_000, TtlfMs = 1_000, NmeaCnt = 4_200 } },
        new() { GnssSatInfo = new STParamGNSSSatInfo { GpsInView = 9, GpsInUse = 6, GlonassInView = 6, GlonassInUse = 4, GalileoInView = 4, GalileoInUse = 2, BeidouInView = 2, BeidouInUse = 1, TotalInView = 21, TotalInUse = 13 } },
        new() { GnssInfo = new STParamGNSSModuleInfo { Version = "GNSS 2.1" } },
        new() { GnssPos = new STParamGNSSPosition { Lat = 54.6872, Lon = 25.2797, Alt = 112, GsMs = 0, Course = 90 } },
        new() { ModemStatus = new STParamModemStatus { Power = STParamModemStatus.Types.ModemPowerState.PowerOn, SignalLevel = STParamModemStatus.Types.ModemSignalLevel.SignalLevelGood, ModemOperator = 24602 } },
        new() { ModemDataStatus = new ModemDataStatus { GprsActive = true, RecordsSentCnt = 120, LastRecordSentTs = (ulong)state.Started.ToUnixTimeSeconds(), LastRecordAcceptedTs = (ulong)state.Started.ToUnixTimeSeconds(), DataSentMonthBytes = 48_000, DataReceivedMonthBytes = 6_000, SmsSentMonthCnt = 2, SmsReceivedMonthCnt = 3 } },
        new() { ModemSockets = new ModemSocketStatus { Sockets = { new ModemSocketStatus.Types.SocketStatus { IpAddress = "127.0.0.1", Port = 5699, Service = ModemSocketStatus.Types.SocketStatus.Types.SocketService.RecSend, IsConnected = true } } } },
        new() { IoElementsBase = new STParamIOElements { IoElements = { new STParamIOValue { Id = 239, BoolValue = true }, new STParamIOValue { Id = 240, BoolValue = false } } } },
    ]);

    /// <summary>
    /// The reports the tracker keeps, and its time and uptime as they are now.
    /// </summary>
    private IEnumerable<STParameter> StatusReport()
    {
        var now = DateTimeOffset.UtcNow;
        return State.StatusReport.Append(new STParameter { DevTime = new STParamDeviceTime { CurrentTs = (ulong)now.ToUnixTimeSeconds(), UptimeMs = (ulong)(now - State.Started).TotalMilliseconds } });
    }
}
