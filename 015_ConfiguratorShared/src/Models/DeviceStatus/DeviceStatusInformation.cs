/*
 * Assembles the complete device status view from a raw common device status by building each
 * section's display model from the matching raw section. Digital output entries are produced only
 * when the raw status is the FMB subtype, so for other devices that list stays null.
 */
using Configurator.Shared.DeviceInternalStatuses.Douts;
using Configurator.Shared.Device;
using EnsureThat;
using System.Collections.Generic;
using System.Linq;

namespace Configurator.Shared.Models.DeviceStatus
{
    public class DeviceStatusInformation
    {
        /// <summary>
        /// Shows that device has support for lvcan config file upload.
        /// </summary>
        public bool SupportsLvcanConfigFileUpload { get; set; }
        public CellularInformationData CellularInformation { get; set; }
        public DeviceInformationData DeviceInformation { get; set; }
        public GnssLocationInformationData GnssLocationInformation { get; set; }
        public GnssStatusInformationData GnssStatusInformation { get; set; }
        public SimSecurityInformationData SimSecurity { get; set; }
        public List<DoutInfo> DoutInformation { get; set; }
        public IDictionary<string, bool> AlertVisibilities { get; set; }


        public DeviceStatusInformation()
        {
        }

        /// <summary>
        /// SIM security is the only section that also receives the device info; AlertVisibilities
        /// starts as an empty dictionary rather than null.
        /// </summary>
        public DeviceStatusInformation(CommonDeviceStatus deviceRawStatus, DeviceInfo deviceInfo)
        {
            DeviceInformation = new(deviceRawStatus.DeviceInformation);
            CellularInformation = new(deviceRawStatus.CellularInformation);
            SimSecurity = new(deviceRawStatus.SimSecurity, deviceInfo);
            GnssLocationInformation = new(deviceRawStatus.GnssLocationInformation);
            GnssStatusInformation = new(deviceRawStatus.GnssStatusInformation);
            AlertVisibilities = new Dictionary<string, bool>();

            // For any other raw status type DoutInformation stays null. For FMB, each entry copies
            // its Id and converts State to its int value, and ToList builds the list once.
            if (deviceRawStatus is FmbDeviceStatus fmbDeviceStatus)
            {
                DoutInformation = fmbDeviceStatus.DoutInformation.Select(dout => new DoutInfo
                {
                    Id = dout.Id,
                    State = (int) dout.State
                }).ToList();
            }
        }
    }
}
