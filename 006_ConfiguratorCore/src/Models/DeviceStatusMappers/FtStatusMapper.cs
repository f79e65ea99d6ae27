/*
 * Assembles a complete FtDeviceStatus from one dictionary of device parameters keyed by their
 * case. The same dictionary goes to one mapper per status area: device info, cellular, GNSS
 * location, GNSS status, SIM security and IO. Each mapper is a static instance created once and
 * shared by all calls to Map.
 */
using System.Collections.Generic;
using Configurator.Shared.Models.DeviceStatus;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.Core.Models.DeviceStatusMappers
{
    public static class FtStatusMapper
    {
        private static readonly FtDeviceInfoStatusMapper DeviceInfoStatusMapper = new();
        private static readonly FtCellularStatusMapper CellularStatusMapper = new();
        private static readonly FtGnssLocationStatusMapper GnssLocationStatusMapper = new();
        private static readonly FtGnssStatusMapper GnssStatusMapper = new();
        private static readonly FtSimSecurityStatusMapper SimSecurityStatusMapper = new();
        private static readonly FtIoStatusMapper IoStatusMapper = new();

        public static FtDeviceStatus Map(IDictionary<STParameter.ParamOneofCase, STParameter> statuses)
        {
            return new FtDeviceStatus
            {
                DeviceInformation = DeviceInfoStatusMapper.Map(statuses),
                CellularInformation = CellularStatusMapper.Map(statuses),
                GnssLocationInformation = GnssLocationStatusMapper.Map(statuses),
                GnssStatusInformation = GnssStatusMapper.Map(statuses),
                SimSecurity = SimSecurityStatusMapper.Map(statuses),
                IoStatuses = IoStatusMapper.Map(statuses)
            };
        }
    }
}
