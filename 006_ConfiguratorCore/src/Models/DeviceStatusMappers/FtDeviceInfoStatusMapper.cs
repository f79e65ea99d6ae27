/*
 * Fills an FtDeviceInfoStatus from STParameter messages, with one setter per oneof case in a
 * static table that the StatusMappings override hands to the inherited generic mapper. The cases
 * cover name, IMEI, firmware, clock, power and storage, and each one writes only its own fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Configurator.Shared.Models.DeviceStatus;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.Core.Models.DeviceStatusMappers
{
    public class FtDeviceInfoStatusMapper : FtGenericStatusMapper<FtDeviceInfoStatus, Action<FtDeviceInfoStatus, STParameter>>
    {
        private static readonly Dictionary<STParameter.ParamOneofCase, Action<FtDeviceInfoStatus, STParameter>> StatusMappingsTable = new()
        {
            {
                STParameter.ParamOneofCase.DevName, (obj, value) =>
                {
                    obj.DeviceName = value.DevName.DeviceName;
                }
            },
            {
                STParameter.ParamOneofCase.ModemInfo, (obj, value) =>
                {
                    obj.DeviceImei = value.ModemInfo.Imei;
                }
            },
            {
                STParameter.ParamOneofCase.FwVer, (obj, value) =>
                {
                    obj.FirmwareVersion = value.FwVer.FwVersion;
                }
            },
            {
                STParameter.ParamOneofCase.DevTime, (obj, value) =>
                {
                    // CurrentTs is copied as is, while uptime arrives in milliseconds and is
                    // divided by 1000 with integer division, so 65999 ms gives 65 s.
                    obj.RtcTimeSeconds = Convert.ToInt64(value.DevTime.CurrentTs);
                    obj.UpTimeSeconds = Convert.ToInt64(value.DevTime.UptimeMs) / 1000;
                }
            },
            {
                STParameter.ParamOneofCase.Power, (obj, value) =>
                {
                    // Voltages and charger status are copied unchanged, and only the charge
                    // percentage is converted to int.
                    obj.PowerVoltageMv = value.Power.PowerVoltageMv;
                    obj.BatteryVoltageMv = value.Power.BatteryVoltageMv;
                    obj.BatteryStatusPercent = Convert.ToInt32(value.Power.BatteryChargePct);
                    obj.ChargerStatus = value.Power.ChargerStatus;
                }
            },
            {
                STParameter.ParamOneofCase.Storage, (deviceInformation, value) =>
                {
                    // Each reported storage becomes an FtStorageStatus, with Status kept as its
                    // ToString text and byte sizes widened to long. ToList builds the list once,
                    // so later reads don't rerun the query.
                    deviceInformation.StorageStatuses = (from storage in value.Storage.Storages
                        select new FtStorageStatus()
                        {
                            StorageType = storage.Type,
                            StorageState = storage.Status.ToString(),
                            FreeExtStorageB = Convert.ToInt64(storage.FreeSpaceBytes),
                            TotalExtStorageB = Convert.ToInt64(storage.TotalSpaceBytes)
                        } as StorageStatus).ToList();
                }
            }
        };

        protected override IReadOnlyDictionary<STParameter.ParamOneofCase, Action<FtDeviceInfoStatus, STParameter>>
            StatusMappings => StatusMappingsTable;
    }
}
