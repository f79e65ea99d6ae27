/*
 * Builds an FmbDeviceStatus from a list of uint-keyed status responses for the current device. A
 * StatusProtocolHelper first works through the responses against the device. The shared
 * StatusMapper then turns the raw data, the layout's IO items and the helper's flags into internal
 * statuses. Those statuses are copied into one dictionary, and each section mapper reads it to
 * fill its own part of the result.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.Core.DeviceInternalStatus.Mappers;
using Configurator.Core.Helpers;
using Configurator.LayoutModels.Extensions;
using Configurator.Shared.Communication;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Device;
using Configurator.Shared.DeviceInternalStatuses.Mappers;
using Configurator.Shared.Models.DeviceStatus;

namespace Configurator.Core.Models.DeviceStatusMappers
{
    public static class FmbStatusMapper
    {
        /// <summary>
        /// These mapper instances are created once and shared by every Map call.
        /// </summary>
        private static readonly StatusMapper StatusMapper = new();
        private static readonly FmbDeviceInfoStatusMapper DeviceInfoMapper = new();
        private static readonly FmbCellularStatusMapper CellularStatusMapper = new();
        private static readonly FmbGnssLocationStatusMapper GnssLocationStatusMapper = new();
        private static readonly FmbGnssStatusMapper GnssStatusMapper = new();
        private static readonly FmbSimSecurityStatusMapper SimSecurityStatusMapper = new();

        public static FmbDeviceStatus Map(List<ResponseValueT<uint, StatusData>> statusData, CurrentDevice currentDevice)
        {
            var statusHelper = new StatusProtocolHelper(currentDevice);
            
            // This runs before the helper's flags are read below, so whatever it derives from
            // statusData is in place when StatusMapper.Map receives those flags.
            statusHelper.UpdateCurrentDeviceWithStatusFeatures(statusData);

            // With no layout, the mapper gets an empty item sequence instead of null.
            var statusItems = currentDevice.Layout?.FindAllIoItems() ?? Enumerable.Empty<LayoutModels.IoItems.IoItem>();
            var statusesRaw = StatusMapper.Map(
                statusData,
                statusItems, 
                statusHelper.IsDynamicDoutsSupported,
                statusHelper.IsHardwareInfoContainsH3,
                statusHelper.TstLockFunctionality,
                statusHelper.IsTatFamily);
            
            // ToDictionary throws ArgumentException if two entries share a key.
            var statusDictionary = statusesRaw.InternalStatuses.ToDictionary(kv => kv.Key, kv => kv.Value);

            // Every section mapper reads the same dictionary, while the raw result is also passed
            // whole to the FmbDeviceStatus constructor.
            var status = new FmbDeviceStatus(statusesRaw)
            {
                DeviceInformation = DeviceInfoMapper.Map(statusDictionary),
                CellularInformation = CellularStatusMapper.Map(statusDictionary),
                GnssLocationInformation = GnssLocationStatusMapper.Map(statusDictionary),
                GnssStatusInformation = GnssStatusMapper.Map(statusDictionary),
                SimSecurity = SimSecurityStatusMapper.Map(statusDictionary)
            };

            return status;
        }
    }
}
