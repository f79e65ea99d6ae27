/*
 * Turns a device's status response into a full set of named, grouped status entries keyed by
 * numeric status ID. A static table defines each known status with its display name, its group
 * and, for a few entries, an initial value. Map builds a per-call dictionary from that table
 * through Clone, optionally replaces the FirmwareVersion entry, and then writes each response
 * value whose ID is in the table into the matching entry. The result holds every table key whether
 * or not the response carried a value for it, so callers can look up any known ID without a
 * missing-key check.
 */
using System.Collections.ObjectModel;
using Configurator.Core.DeviceInternalStatus.Interfaces;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.DeviceInternalStatuses;
using Configurator.Shared.DeviceInternalStatuses.Constants;

namespace Configurator.Core.DeviceInternalStatus.Mappers;

/// <summary>
/// The static table is filled with indexer assignments, so two enum members with the same numeric
/// value would leave only the later entry rather than throwing. Names are not unique: Gps, Galileo,
/// Glonass, BeiDou and Irnss each appear once in GnssSv and once in GnssInUse, so only the key or
/// the group tells them apart. Some names also differ from their IDs: BatteryCurrent is named
/// ChargeStatus and SelectedSim is named ActiveSim. StatusProtocolVersion, StatusFeatures and
/// ChipId are the only entries built with an explicit zero value (ushort or ulong) and group None.
/// </summary>
public class InternalStatusesMapper : IInternalStatusesMapper
{


    // @formatter:off
    private static readonly ReadOnlyDictionary<uint, InternalStatus> InternalStatuses = new(new Dictionary<uint, InternalStatus>
    {
        [(uint)DeviceInternalStatusIds.DeviceName] = new InternalStatus("DeviceName", InternalStatusGroup.DeviceInfo),
        [(uint)DeviceInternalStatusIds.DeviceImei] = new InternalStatus("DeviceImei", InternalStatusGroup.DeviceInfo),
        [(uint)DeviceInternalStatusIds.FirmwareVersion] = new InternalStatus("FirmwareVersion", InternalStatusGroup.DeviceInfo),
        [(uint)DeviceInternalStatusIds.RtcTime] = new InternalStatus("RtcTime", InternalStatusGroup.DeviceInfo),
        [(uint)DeviceInternalStatusIds.DeviceUptime] = new InternalStatus("DeviceUptime", InternalStatusGroup.DeviceInfo),
        [(uint)DeviceInternalStatusIds.PowerVoltage] = new InternalStatus("PowerVoltage", InternalStatusGroup.DeviceInfo),
        [(uint)DeviceInternalStatusIds.BatteryVoltage] = new InternalStatus("BatteryVoltage", InternalStatusGroup.DeviceInfo),
        [(uint)DeviceInternalStatusIds.ChargeLevel] = new InternalStatus("ChargeLevel", InternalStatusGroup.DeviceInfo),
        [(uint)DeviceInternalStatusIds.BatteryCurrent] = new InternalStatus("ChargeStatus", InternalStatusGroup.DeviceInfo),
        [(uint)DeviceInternalStatusIds.ExtStorageState] = new InternalStatus("ExtStorageState", InternalStatusGroup.DeviceInfo),
        [(uint)DeviceInternalStatusIds.FreeSpace] = new InternalStatus("FreeSpace", InternalStatusGroup.DeviceInfo),
        [(uint)DeviceInternalStatusIds.TotalSpace] = new InternalStatus("TotalSpace", InternalStatusGroup.DeviceInfo),


        [(uint)DeviceInternalStatusIds.FixStatus] = new InternalStatus("FixStatus", InternalStatusGroup.Gps),
        [(uint)DeviceInternalStatusIds.ModuleStatus] = new InternalStatus("ModuleStatus", InternalStatusGroup.Gps),
        [(uint)DeviceInternalStatusIds.FixTime] = new InternalStatus("FixTime", InternalStatusGroup.Gps),

        [(uint)DeviceInternalStatusIds.TotalGgaSatellites] = new InternalStatus("GgaSatelites", InternalStatusGroup.GnssSv),
        [(uint)DeviceInternalStatusIds.GpsSatellites] = new InternalStatus("Gps", InternalStatusGroup.GnssSv),
        [(uint)DeviceInternalStatusIds.GpsSatellitesInUse] = new InternalStatus("Gps", InternalStatusGroup.GnssInUse),
        [(uint)DeviceInternalStatusIds.GalileoSatellites] = new InternalStatus("Galileo", InternalStatusGroup.GnssSv),
        [(uint)DeviceInternalStatusIds.GalileoSatellitesInUse] = new InternalStatus("Galileo", InternalStatusGroup.GnssInUse),
        [(uint)DeviceInternalStatusIds.GlonassSatellites] = new InternalStatus("Glonass", InternalStatusGroup.GnssSv),
        [(uint)DeviceInternalStatusIds.GlonassSatellitesInUse] = new InternalStatus("Glonass", InternalStatusGroup.GnssInUse),
        [(uint)DeviceInternalStatusIds.BeiDouSatellites] = new InternalStatus("BeiDou", InternalStatusGroup.GnssSv),
        [(uint)DeviceInternalStatusIds.BeiDouSatellitesInUse] = new InternalStatus("BeiDou", InternalStatusGroup.GnssInUse),
        [(uint)DeviceInternalStatusIds.IrnssSatellites] = new InternalStatus("Irnss", InternalStatusGroup.GnssSv),
        [(uint)DeviceInternalStatusIds.IrnssSatellitesInUse] = new InternalStatus("Irnss", InternalStatusGroup.GnssInUse),
        [(uint)DeviceInternalStatusIds.TotalSatellites] = new InternalStatus("TotalSatellites", InternalStatusGroup.GnssSv),

        [(uint)DeviceInternalStatusIds.GpsLatitude] = new InternalStatus("Latitude", InternalStatusGroup.GpsInfo),
        [(uint)DeviceInternalStatusIds.GpsLongitude] = new InternalStatus("Longitude", InternalStatusGroup.GpsInfo),
        [(uint)DeviceInternalStatusIds.GpsAltitude] = new InternalStatus("Altitude", InternalStatusGroup.GpsInfo),
        [(uint)DeviceInternalStatusIds.GpsSpeed] = new InternalStatus("Speed", InternalStatusGroup.GpsInfo),
        [(uint)DeviceInternalStatusIds.GpsAngle] = new InternalStatus("Angle", InternalStatusGroup.GpsInfo),
        [(uint)DeviceInternalStatusIds.GpsHdop] = new InternalStatus("Hdop", InternalStatusGroup.GpsInfo),
        [(uint)DeviceInternalStatusIds.GpsPdop] = new InternalStatus("Pdop", InternalStatusGroup.GpsInfo),
        [(uint)DeviceInternalStatusIds.GnssPackets] = new InternalStatus("GnssPackets", InternalStatusGroup.Gps),

        [(uint)DeviceInternalStatusIds.GpsTotalInUse] = new InternalStatus("TotalInUse", InternalStatusGroup.GnssInUse),

        //internal statuses for modem
        [(uint)DeviceInternalStatusIds.ModemStatus] = new InternalStatus("ModemStatus", InternalStatusGroup.ModemFunctionality),
        [(uint)DeviceInternalStatusIds.SimState] = new InternalStatus("SimState", InternalStatusGroup.ModemFunctionality),
        [(uint)DeviceInternalStatusIds.SimImsi] = new InternalStatus("SimImsi", InternalStatusGroup.ModemFunctionality),
        [(uint)DeviceInternalStatusIds.SelectedSim] = new InternalStatus("ActiveSim", InternalStatusGroup.ModemFunctionality),
        [(uint)DeviceInternalStatusIds.CurrentOperatorCode] = new InternalStatus("CurrentOperatorCode", InternalStatusGroup.ModemFunctionality),
        [(uint)DeviceInternalStatusIds.SignalLevel] = new InternalStatus("SignalLevel", InternalStatusGroup.ModemFunctionality),
        [(uint)DeviceInternalStatusIds.GprsRegistrationStatus] = new InternalStatus("GprsStatus", InternalStatusGroup.ModemFunctionality),

        //Data usage
        [(uint)DeviceInternalStatusIds.SentRecordsCount] = new InternalStatus("SentRecordsCount", InternalStatusGroup.DataSending),
        [(uint)DeviceInternalStatusIds.LastRecordSend] = new InternalStatus("LastRecordSend", InternalStatusGroup.DataSending),
        [(uint)DeviceInternalStatusIds.LastServerResponseTime] = new InternalStatus("LastServerResponseTime", InternalStatusGroup.DataSending),
        [(uint)DeviceInternalStatusIds.SentData] = new InternalStatus("SentData", InternalStatusGroup.DataTransfer),
        [(uint)DeviceInternalStatusIds.ReceivedData] = new InternalStatus("ReceivedData", InternalStatusGroup.DataTransfer),
        [(uint)DeviceInternalStatusIds.SentSms] = new InternalStatus("SentSms", InternalStatusGroup.SmsTransfer),
        [(uint)DeviceInternalStatusIds.ReceivedSms] = new InternalStatus("ReceivedSms", InternalStatusGroup.SmsTransfer),

        //OBD detection status
        [(uint)DeviceInternalStatusIds.VinFound] = new InternalStatus("ObdVin", InternalStatusGroup.Obd),
        [(uint)DeviceInternalStatusIds.ProtocolName] = new InternalStatus("ObdProtocol", InternalStatusGroup.Obd),
        [(uint)DeviceInternalStatusIds.ObdIcProgramVersion] = new InternalStatus("ObdIcVersion", InternalStatusGroup.Obd),

        //ECU Data
        [(uint)DeviceInternalStatusIds.EcuProgramNumber] = new InternalStatus("ProgramNumber", InternalStatusGroup.Obd),
        [(uint)DeviceInternalStatusIds.EcuSwVersion] = new InternalStatus("SwVersion", InternalStatusGroup.Obd),


        //Other statuses
        [(uint)DeviceInternalStatusIds.FwSpecId] = new InternalStatus("FwSpecId", InternalStatusGroup.DeviceInfo),
        [(uint)DeviceInternalStatusIds.StatusProtocolVersion] = new InternalStatus("StatusProtocolVersion", (ushort)0, InternalStatusGroup.None),
        [(uint)DeviceInternalStatusIds.Rs232Rs485] = new InternalStatus("Rs232Rs485", InternalStatusGroup.Protocol),
        [(uint)DeviceInternalStatusIds.LvcanAdapterName] = new InternalStatus("LvcanAdapterName", InternalStatusGroup.Obd),
        [(uint)DeviceInternalStatusIds.LvcanAdapterId] = new InternalStatus("LvcanAdapterId", InternalStatusGroup.Obd),
        [(uint)DeviceInternalStatusIds.ObdPresence] = new InternalStatus("ObdPresence", InternalStatusGroup.Obd),
        [(uint)DeviceInternalStatusIds.LvcanPresence] = new InternalStatus("LvcanPresence", InternalStatusGroup.Obd),

        //new statuses for dout
        [(uint)DeviceInternalStatusIds.Dout] = new InternalStatus("Dout", InternalStatusGroup.Protocol),
        [(uint)DeviceInternalStatusIds.DynamicDout] = new InternalStatus("DynamicDout", InternalStatusGroup.Protocol),

        //Other statuses
        [(uint)DeviceInternalStatusIds.StatusFeatures] = new InternalStatus("StatusFeatures", 0UL, InternalStatusGroup.None),
        [(uint)DeviceInternalStatusIds.ChipId] = new InternalStatus("ChipId", 0UL, InternalStatusGroup.None)
    });
    // @formatter:on

    public Dictionary<uint, InternalStatus> Map(IEnumerable<ResponseValueT<uint, StatusData>> response, bool hardwareInfoContainsH3, bool deviceFamilyTAT = false)
    {
        // Builds a new dictionary for this call with the same keys and the result of Clone for
        // each table entry. Every later write in Map goes through this dictionary, never through
        // the static table by key.
        var internalStatusesDictionary = InternalStatuses.ToDictionary(pair => pair.Key,
            pair => pair.Value.Clone());

        // For the TAT family the cloned FirmwareVersion entry is swapped for a newly constructed
        // one with the same name and group, built with the same two-argument constructor as the
        // table entry. A FirmwareVersion value in the response still overwrites it in the loop
        // below.
        if (deviceFamilyTAT)
        {
            internalStatusesDictionary[(uint)DeviceInternalStatusIds.FirmwareVersion] =
                new InternalStatus("FirmwareVersion", InternalStatusGroup.DeviceInfo);
        }

        // Walks the response in order. When an ID appears more than once, each occurrence
        // overwrites the previous one, so the last value wins. An empty response returns the
        // cloned table with no values written.
        foreach (ResponseValueT<uint, StatusData> responseValue in response)
        {
            ResponseValueT<uint, StatusData> tempStatus = responseValue;
            var tempStatusId = tempStatus.Key;

            // IDs the table does not define are ignored, so the result never gains keys beyond
            // those in the table.
            if (!internalStatusesDictionary.ContainsKey(tempStatusId))
            {
                continue;
            }

            // On H3 hardware the device's ExtStorageState value is dropped, and that entry keeps
            // whatever Value its Clone carried.
            if (tempStatusId.Equals((uint)DeviceInternalStatusIds.ExtStorageState) && hardwareInfoContainsH3)
            {
                continue;
            }

            // Stores the already converted value from StatusData as is; no parsing, unit text or
            // formatting is added here, unlike the IO mapper's "value units" strings.
            internalStatusesDictionary[tempStatusId].Value = tempStatus.Value.ConvertedValue;
        }

        // IoStatusesMapper.Map accepts a dictionary of this shape and skips any IO item whose name
        // equals an entry's Name, so names in the table decide which IO items are hidden there.
        return internalStatusesDictionary;
    }
}
