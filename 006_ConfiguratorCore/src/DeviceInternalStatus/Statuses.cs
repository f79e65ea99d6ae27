/*
 * Flattens a device status snapshot into a Statuses object whose JSON property names are the
 * display headings for the device info, GNSS, GSM and I/O sections. GetStatuses wraps the status
 * and device info in a DeviceStatusInformation to get formatted values, then fills the sections in
 * a fixed order. The socket group is added after the GSM groups, so it comes last in GsmInfo.
 * Entries are keyed by localized resource strings, and each group is wrapped in a one-key
 * dictionary named by its title. Any exception in any step discards the partial result and returns
 * a failed Result carrying the exception text.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using Configurator.StaticResources;
using Configurator.Shared.DeviceInternalStatuses.ResponseMappers;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Models.DeviceStatus.StatusFormatters;
using Configurator.Shared.Web;
using Configurator.Shared.Device;
using Configurator.Shared.DeviceInternalStatuses.Sockets;
using Configurator.Shared.DeviceInternalStatuses;
using Jalterex.Tms.ProtoMessages;
using static Jalterex.Tms.ProtoMessages.STParamIOElements.Types;
using Configurator.Core.DeviceInternalStatus.DeviceStatusConverters;

namespace Configurator.Core.DeviceInternalStatus
{
    /// <summary>
    /// The JsonProperty names, not the C# property names, become the keys in the serialized output.
    /// </summary>
    public class Statuses
    {
        [JsonProperty(PropertyName = "Device info")]
        public Dictionary<string, object> DeviceInfo { get; set; }
        [JsonProperty(PropertyName = "GNSS Info")]
        public List<Dictionary<string, Dictionary<string, object>>> GnssInfo { get; set; }
        [JsonProperty(PropertyName = "GSM Info")]
        public List<Dictionary<string, List<KeyValuePair<string, object>>>> GsmInfo { get; set; }
        [JsonProperty(PropertyName = "I/O Info")]
        public Dictionary<string, object> IoInfo { get; set; }
        [JsonProperty(PropertyName = "External I/O Info")]
        public Dictionary<string, object> ExternalIoInfo { get; set; }

    }

    public static class StatusesMapper
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// All five collections are allocated up front, so a section this device type does not fill
        /// is serialized as empty instead of null.
        /// </summary>
        public static Result<Statuses> GetStatuses(CommonDeviceStatus deviceStatus, DeviceInfo deviceInfo)
        {
            try
            {
                var statuses = new Statuses
                {
                    DeviceInfo = new Dictionary<string, object>(),
                    GnssInfo = new List<Dictionary<string, Dictionary<string, object>>>(),
                    GsmInfo = new List<Dictionary<string, List<KeyValuePair<string, object>>>>(),
                    IoInfo = new Dictionary<string, object>(),
                    ExternalIoInfo = new Dictionary<string, object>()
                };

                var statusinfo = new DeviceStatusInformation(deviceStatus, deviceInfo);

                AddDeviceInfo(statuses, statusinfo);
                AddGnssInfo(deviceStatus, statuses, statusinfo);
                AddGsmInfo(statuses, statusinfo);
                AddSockets(deviceStatus, statuses);
                AddIoItems(deviceStatus, statuses);

                return Result.Ok(statuses);
            }
            catch(Exception ex)
            {
                // The full exception text goes both to the log and into the failed Result.
                Log.Error($"Failed to map statuses. Error: {ex}");
                return Result.Fail<Statuses>(ex.ToString());
            }
        }

        private static void AddIoItems(CommonDeviceStatus deviceStatus, Statuses statuses)
        {
            // I/O entries come only from an FMB device with MappedIoStatuses or an FT device with
            // FtIoStatuses and non-null parameter values. Any other combination leaves both I/O
            // dictionaries empty.
            if (deviceStatus is FmbDeviceStatus && deviceStatus.IoStatuses is MappedIoStatuses fmbStatus)
            {
                foreach (var status in fmbStatus.IoItemStatuses)
                {
                    // A name already present keeps its first value.
                    AddIfNotExists(statuses.IoInfo, status.Name, status.Value.ToString());
                }

                foreach (var status in fmbStatus.IoExternalStatuses)
                {
                    AddIfNotExists(statuses.ExternalIoInfo, status.Name, status.Value.ToString());
                }
            }
            else if (deviceStatus is FtDeviceStatus && deviceStatus.IoStatuses is FtIoStatuses ftStatus && ftStatus.StParamIoValues is not null)
            {
                // FT entries are keyed by the id's text rather than a name, and all of them go
                // into IoInfo, so ExternalIoInfo stays empty for FT devices.
                foreach (var status in ftStatus.StParamIoValues)
                {
                    AddIfNotExists(statuses.IoInfo, $"{status.Id}", status.ValueToString());
                }
            }
        }


        private static void AddSockets(CommonDeviceStatus deviceStatus, Statuses statuses)
        {
            // A list of pairs is used instead of a dictionary because every socket adds a pair
            // under the same Type key, and those repeated keys must all be kept. The Type value is
            // localized when a matching resource exists, otherwise the raw type string is shown.
            // The second pair's key is looked up from the socket's label, and its value is the
            // socket itself.
            var sockets = new List<KeyValuePair<string, object>>();
            foreach (var socket in deviceStatus.CellularInformation.Sockets)
            {
                sockets.Add(new KeyValuePair<string, object>(Resources.Type, Resources.ResourceManager.GetString(socket.Type) ?? socket.Type));
                sockets.Add(new KeyValuePair<string, object>(Resources.ResourceManager.GetString(socket.SocketLabel), socket.Socket));
            }
            statuses.GsmInfo.Add(GenerateGroup(Resources.Sockets, sockets));
        }

        private static void AddGsmInfo(Statuses statuses, DeviceStatusInformation statusinfo)
        {
            // The ?. access leaves a value null when its status object is missing, instead of
            // throwing.
            var gsmStatus = new List<KeyValuePair<string, object>>()
            {
                new(Resources.ModemStatus, statusinfo.CellularInformation.ModemStatus?.Label),
                new(Resources.NetworkStatus, statusinfo.CellularInformation.NetworkStatus?.Label),
                new(Resources.SignalLevel, statusinfo.CellularInformation.SignalLevel?.Label),
            };
            // GSM groups are appended in the order status, traffic, records, SMS, which is also
            // the order they serialize in.
            statuses.GsmInfo.Add(GenerateGroup(Resources.GSMStatus, gsmStatus));

            var gprsTraffic = new List<KeyValuePair<string, object>>()
            {
                new (Resources.SentData, statusinfo.CellularInformation.SentData),
                new (Resources.ReceivedData, statusinfo.CellularInformation.ReceivedData),
                new (Resources.TotalTraffic, statusinfo.CellularInformation.TotalTraffic)
            };
            statuses.GsmInfo.Add(GenerateGroup(Resources.GPRSTraffic, gprsTraffic));


            // A date is shown when present. Otherwise the value is cast to WithBadge and its badge
            // label is used. If the object is not a WithBadge, the cast throws and GetStatuses
            // returns a failure.
            string lastRecordSend = statusinfo.CellularInformation.LastRecordSend.Date ?? ((WithBadge)statusinfo.CellularInformation.LastRecordSend).Badge?.Label;
            string lastServerResponseTime = statusinfo.CellularInformation.LastServerResponseTime.Date ?? ((WithBadge)statusinfo.CellularInformation.LastServerResponseTime).Badge?.Label;
            var recordsInfo = new List<KeyValuePair<string, object>>()
            {
                new (Resources.SentRecordsCount, statusinfo.CellularInformation.SentRecordsCount),
                new (Resources.LastRecordSend, lastRecordSend),
                new (Resources.LastServerResponseTime, lastServerResponseTime)
            };
            statuses.GsmInfo.Add(GenerateGroup(Resources.Records, recordsInfo));

            var smsInfo = new List<KeyValuePair<string, object>>()
            {
                new (Resources.SentSms, statusinfo.CellularInformation.SentSms),
                new (Resources.ReceivedSms, statusinfo.CellularInformation.ReceivedSms),
                new (Resources.SmsCount, statusinfo.CellularInformation.SmsCount)
            };
            statuses.GsmInfo.Add(GenerateGroup(Resources.SmsCount, smsInfo));
        }

        private static void AddGnssInfo(CommonDeviceStatus deviceStatus, Statuses statuses, DeviceStatusInformation statusinfo)
        {
            var gnssStatus = new Dictionary<string, object>();
            // Fix status is read from the raw device status, not the formatted information. Only
            // the value 1 shows Fix, so 0 or any other value shows NoFix.
            AddIfNotExists(gnssStatus, Resources.FixStatus, deviceStatus.GnssStatusInformation.FixStatus == 1 ? Resources.Fix : Resources.NoFix);
            AddIfNotExists(gnssStatus, Resources.FixTime, statusinfo.GnssStatusInformation.FixTime);
            AddIfNotExists(gnssStatus, Resources.GnssPackets, statusinfo.GnssStatusInformation.GnssPackets);
            statuses.GnssInfo.Add(GenerateGroup(Resources.GnssStatus, gnssStatus));

            // Each group builds its own dictionary, so the same constellation keys can appear in
            // both the visible and the in-use groups without clashing.
            var visible = new Dictionary<string, object>();
            AddIfNotExists(visible, Resources.Galileo, statusinfo.GnssStatusInformation.GalileoVisible);
            AddIfNotExists(visible, Resources.Glonass, statusinfo.GnssStatusInformation.GlonassVisible);
            AddIfNotExists(visible, Resources.BeiDou, statusinfo.GnssStatusInformation.BeiDouVisible);
            AddIfNotExists(visible, Resources.Irnss, statusinfo.GnssStatusInformation.IrnssVisible);
            AddIfNotExists(visible, Resources.Gps, statusinfo.GnssStatusInformation.GpsVisible);
            AddIfNotExists(visible, Resources.TotalSatellites, statusinfo.GnssStatusInformation.TotalVisible);
            statuses.GnssInfo.Add(GenerateGroup(Resources.Satelites, visible));

            var inuse = new Dictionary<string, object>();
            AddIfNotExists(inuse, Resources.Galileo, statusinfo.GnssStatusInformation.GalileoInUse);
            AddIfNotExists(inuse, Resources.Glonass, statusinfo.GnssStatusInformation.GlonassInUse);
            AddIfNotExists(inuse, Resources.BeiDou, statusinfo.GnssStatusInformation.BeiDouInUse);
            AddIfNotExists(inuse, Resources.Irnss, statusinfo.GnssStatusInformation.IrnssInUse);
            AddIfNotExists(inuse, Resources.Gps, statusinfo.GnssStatusInformation.GpsInUse);
            AddIfNotExists(inuse, Resources.TotalInUse, statusinfo.GnssStatusInformation.TotalInUse);
            statuses.GnssInfo.Add(GenerateGroup(Resources.InUse, inuse));

            var gnssLocation = new Dictionary<string, object>();
            AddIfNotExists(gnssLocation, Resources.Latitude, statusinfo.GnssLocationInformation.Latitude);
            AddIfNotExists(gnssLocation, Resources.Longitude, statusinfo.GnssLocationInformation.Longitude);
            AddIfNotExists(gnssLocation, Resources.Altitude, statusinfo.GnssLocationInformation.Altitude);
            AddIfNotExists(gnssLocation, Resources.Speed, statusinfo.GnssLocationInformation.Speed);
            AddIfNotExists(gnssLocation, Resources.Angle, statusinfo.GnssLocationInformation.Angle);
            AddIfNotExists(gnssLocation, Resources.Hdop, statusinfo.GnssLocationInformation.Hdop);
            AddIfNotExists(gnssLocation, Resources.Pdop, statusinfo.GnssLocationInformation.Pdop);
            statuses.GnssInfo.Add(GenerateGroup(Resources.Location, gnssLocation));
        }

        private static void AddDeviceInfo(Statuses statuses, DeviceStatusInformation statusinfo)
        {
            AddIfNotExists(statuses.DeviceInfo, Resources.DeviceName, statusinfo.DeviceInformation.DeviceName);
            AddIfNotExists(statuses.DeviceInfo, Resources.DeviceImei, statusinfo.DeviceInformation.DeviceImei);
            AddIfNotExists(statuses.DeviceInfo, Resources.FirmwareVersion, statusinfo.DeviceInformation.FirmwareVersion);
            AddIfNotExists(statuses.DeviceInfo, Resources.RtcTime, statusinfo.DeviceInformation.RtcTime);
            AddIfNotExists(statuses.DeviceInfo, Resources.DeviceUptime, statusinfo.DeviceInformation.UpTime);
            AddIfNotExists(statuses.DeviceInfo, Resources.PowerVoltage, statusinfo.DeviceInformation.PowerVoltage);
            AddIfNotExists(statuses.DeviceInfo, Resources.BatteryVoltage, statusinfo.DeviceInformation.BatteryVoltage);
            AddIfNotExists(statuses.DeviceInfo, Resources.LastStartTime, statusinfo.DeviceInformation.LastStartTime);
            // Byte counts are divided by 1024 twice to give megabytes. For example, used 5,242,880
            // and total 16,777,216 give "5 / 16" followed by the MB label. Only the first
            // StorageData entry is read, and an empty collection makes First throw, which fails
            // the whole mapping.
            var extStorageUsedMB = $"{statusinfo.DeviceInformation.StorageData.First().UsedExtStorage / 1024 / 1024}";
            extStorageUsedMB += $" / {statusinfo.DeviceInformation.StorageData.First().TotalExtStorage / 1024 / 1024} {Resources.MB}";
            AddIfNotExists(statuses.DeviceInfo, Resources.ExtStorageUsedTotal, extStorageUsedMB);
            AddIfNotExists(statuses.DeviceInfo, Resources.InternalBatteryStatus, statusinfo.DeviceInformation.BatteryStatus.Title);
        }

        /// <summary>
        /// Wraps a group's items in a single-entry dictionary so the JSON shows the group title as
        /// the key over its items. The overload below does the same for pair lists, which may
        /// repeat keys.
        /// </summary>
        private static Dictionary<string, Dictionary<string, object>> GenerateGroup(string name, Dictionary<string, object> items)
        {
            return new Dictionary<string, Dictionary<string, object>> { { name, items } };
        }

        private static Dictionary<string, List<KeyValuePair<string, object>>> GenerateGroup(string name, List<KeyValuePair<string, object>> items)
        {
            return new Dictionary<string, List<KeyValuePair<string, object>>> { { name, items } };
        }

        /// <summary>
        /// The first write wins: a key already present keeps its earlier value, and the new one is
        /// dropped without error. This also covers two resources that resolve to the same text.
        /// </summary>
        private static void AddIfNotExists(Dictionary<string, object> dictionary, string key, object value)
        {
            if (dictionary.ContainsKey(key))
                return;
            dictionary.Add(key, value);
        }
    }
}
