// Stands in for an FMB tracker's live status: its GNSS, GSM, SIM, power, storage, module and I/O
// values, held in the tracker's status values; its time, uptime and GNSS packet count follow its
// clock, and its name, IMEI and firmware its info rows, as each status read finds them.
using Configurator.Base.Converters;
using Ids = Configurator.Shared.DeviceInternalStatuses.Constants.DeviceInternalStatusIds;

namespace Tracker;

public partial class TrackerState
{
    /// <summary>
    /// When the tracker started, which its uptime counts from.
    /// </summary>
    public DateTimeOffset Started { get; } = DateTimeOffset.UtcNow;
}

public partial class FmbTracker
{
    private const byte ByteType = 0, UIntType = 4, ULongType = 7, FloatType = 8, DoubleType = 9, TextType = 10;

    /// <summary>
    /// What the tracker has to show and give from its start: status values and records.
    /// </summary>
    public static void AddLiveData(TrackerState state)
    {
        AddStatusValues(state);
        AddRecords(state);
    }

    /// <summary>
    /// A tracker with a fix, on the network, with one SIM, on outside power, its ignition on and not
    /// moving (the I/O values go by the I/O ids of the configuration's items).
    /// </summary>
    private static void AddStatusValues(TrackerState state)
    {
        void Set(Ids id, byte type, byte[] value) => state.StatusValues[(ushort)id] = (type, value);
        void Number(Ids id, uint value) => Set(id, UIntType, EndianBitConverter.Big.GetBytes(value));

        Number(Ids.PowerVoltage, 12600);
        Number(Ids.BatteryVoltage, 4100);
        Number(Ids.ChargeLevel, 95);
        Set(Ids.BatteryCurrent, ByteType, [1]);
        Set(Ids.ExtStorageState, TextType, "OK"u8.ToArray());
        Number(Ids.FreeSpace, 6 << 20);
        Number(Ids.TotalSpace, 8 << 20);

        Set(Ids.FixStatus, ByteType, [1]);
        Set(Ids.ModuleStatus, ByteType, [1]);
        Number(Ids.FixTime, 31);
        foreach (var (visible, inUse, count) in new[] { (Ids.GpsSatellites, Ids.GpsSatellitesInUse, 9u), (Ids.GlonassSatellites, Ids.GlonassSatellitesInUse, 6u), (Ids.GalileoSatellites, Ids.GalileoSatellitesInUse, 4u), (Ids.BeiDouSatellites, Ids.BeiDouSatellitesInUse, 2u), (Ids.IrnssSatellites, Ids.IrnssSatellitesInUse, 0u) })
        {
            Number(visible, count);
            Number(inUse, count * 2 / 3);
        }
        Number(Ids.TotalSatellites, 21);
        Number(Ids.GpsTotalInUse, 13);
        Set(Ids.GpsLatitude, DoubleType, EndianBitConverter.Big.GetBytes(54.6872));
        Set(Ids.GpsLongitude, DoubleType, EndianBitConverter.Big.GetBytes(25.2797));
        Set(Ids.GpsAltitude, DoubleType, EndianBitConverter.Big.GetBytes(112.0));
        foreach (var (id, value) in new[] { (Ids.GpsSpeed, 0f), (Ids.GpsAngle, 90f), (Ids.GpsHdop, 0.8f), (Ids.GpsPdop, 1.3f) })
            Set(id, FloatType, EndianBitConverter.Big.GetBytes(value));

        Set(Ids.ModemStatus, ByteType, [1]);
        Number(Ids.CurrentOperatorCode, 24602);
        Set(Ids.SignalLevel, ByteType, [4]);
        Set(Ids.GprsRegistrationStatus, ByteType, [1]);
        Number(Ids.SentRecordsCount, 120);
        Number(Ids.SentData, 48_000);
        Number(Ids.ReceivedData, 6_000);
        Number(Ids.SentSms, 2);
        Number(Ids.ReceivedSms, 3);
        Set(Ids.SelectedSim, ByteType, [0]);
        Set(Ids.SimImsi, ULongType, EndianBitConverter.Big.GetBytes(246021234567890UL));

        state.StatusValues[50000] = (ByteType, [1]);
        state.StatusValues[50100] = (ByteType, [0]);

        UpdateStatusValues(state);
    }

    /// <summary>
    /// The values that count time, as the tracker's clock has them now, and those its info rows
    /// give.
    /// </summary>
    private static void UpdateStatusValues(TrackerState state)
    {
        foreach (var (id, row) in new[] { (Ids.FirmwareVersion, 0), (Ids.DeviceName, 2), (Ids.DeviceImei, 3) })
            state.StatusValues[(ushort)id] = (TextType, System.Text.Encoding.ASCII.GetBytes(state[row]));
        var now = DateTimeOffset.UtcNow;
        var (started, uptime) = ((uint)state.Started.ToUnixTimeSeconds(), (uint)(now - state.Started).TotalSeconds);
        foreach (var (id, value) in new[] { (Ids.RtcTime, (uint)now.ToUnixTimeSeconds()), (Ids.DeviceUptime, uptime), (Ids.LastRecordSend, started), (Ids.LastServerResponseTime, started), (Ids.GnssPackets, uptime * 5 + 4200) })
            state.StatusValues[(ushort)id] = (UIntType, EndianBitConverter.Big.GetBytes(value));
    }
}
