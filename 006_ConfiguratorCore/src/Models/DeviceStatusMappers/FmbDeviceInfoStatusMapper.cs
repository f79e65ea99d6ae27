/*
 * Builds an FmbDeviceInfoStatus from numbered internal statuses through a static table of setters.
 * The table covers identity strings, clock and uptime, power and battery readings, external
 * storage and protocol details. Storage ids share one lazily created StorageStatus entry, and a
 * helper splits the protocol version id into major and minor parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Configurator.Shared.DeviceInternalStatuses;
using Configurator.Shared.Models.DeviceStatus;

namespace Configurator.Core.Models.DeviceStatusMappers
{
    public class FmbDeviceInfoStatusMapper : FmbGenericStatusMapper<FmbDeviceInfoStatus, Action<FmbDeviceInfoStatus, InternalStatus>>
    {
        protected override IReadOnlyDictionary<uint, Action<FmbDeviceInfoStatus, InternalStatus>> StatusMappings => StatusMappingsTable;

        /// <summary>
        /// Returns the first storage entry, adding a blank one if the list is empty, so ids 0x309,
        /// 0x30A and 0x30B fill the same entry whatever order they arrive in; the list itself must
        /// not be null.
        /// </summary>
        private static StorageStatus GetStorageStatus(DeviceInfoStatus deviceInfoStatus)
        {
            var storageStatus = deviceInfoStatus.StorageStatuses.FirstOrDefault();
            if (storageStatus == null)
            {
                storageStatus = new StorageStatus();
                deviceInfoStatus.StorageStatuses.Add(storageStatus);
            }

            return storageStatus;
        }

        private static readonly Dictionary<uint, Action<FmbDeviceInfoStatus, InternalStatus>> StatusMappingsTable = new()
        {
            { 0x300, (obj, value) => obj.DeviceName = value.Value?.ToString() },
            { 0x301, (obj, value) => obj.DeviceImei = value.Value?.ToString() },
            { 0x302, (obj, value) => obj.FirmwareVersion = value.Value?.ToString() },

            { 0x303, (obj, value) => obj.RtcTimeSeconds = Convert.ToInt32(value.Value) },
            { 0x304, (obj, value) => obj.UpTimeSeconds = Convert.ToInt32(value.Value) },

            {
                0x305, (obj, value) =>
                {
                    obj.PowerVoltageMv = Convert.ToInt32(value.Value);
                    // A missing value converts to 0, so it also reads as battery-only.
                    obj.WorksFromBatteryOnly = obj.PowerVoltageMv == 0;
                }
            },
            { 0x306, (obj, value) => obj.BatteryVoltageMv = Convert.ToInt32(value.Value) },
            { 0x307, (obj, value) => obj.BatteryStatusPercent = Convert.ToInt32(value.Value) },
            { 0x308, (obj, value) => obj.BatteryStatus = ((byte?)value.Value).GetValueOrDefault() },

            { 0x309, (obj, value) => GetStorageStatus(obj).StorageState = value.Value?.ToString() },
            { 0x30A, (obj, value) => GetStorageStatus(obj).FreeExtStorageB = Convert.ToInt64(value.Value) },
            { 0x30B, (obj, value) => GetStorageStatus(obj).TotalExtStorageB = Convert.ToInt64(value.Value) },

            { 0x30C, (obj, value) => obj.FwSpecId = Convert.ToInt64(value.Value) },
            { 0x310, (obj, value) => obj.StatusProtocolFeatures = (Configurator.Shared.Conventions.StatusProtocolFeatures)(value.Value ?? 0) },
            {
                0x30D, (obj, value) => obj.ProtocolVersion = UpdateProtocolVersion(((ushort?)value.Value).GetValueOrDefault())
            },
        };

        /// <summary>
        /// Reads the ushort as bytes in machine order. On a little-endian host, 0x0102 gives bytes
        /// {0x02, 0x01} and so Version 1.2, with the high byte as major and the low byte as minor.
        /// Any exception falls back to 0.0.
        /// </summary>
        private static Version UpdateProtocolVersion(ushort value)
        {
            try
            {
                var bytes = BitConverter.GetBytes(value);

                return new Version(bytes[1], bytes[0]);
            }
            catch
            {
                return new Version(0, 0);
            }
        }
    }
}
