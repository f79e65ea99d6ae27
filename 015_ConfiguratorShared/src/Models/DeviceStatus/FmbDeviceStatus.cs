/*
 * Fills a device status from a StatusesRaw instance: DOUT and beacon data go to properties
 * declared here, IO statuses to the inherited member.
 */
using System.Collections.Generic;
using Configurator.LayoutModels.Bluetooth.Beacons;
using Configurator.Shared.DeviceInternalStatuses.Douts;
using Configurator.Shared.DeviceInternalStatuses.Mappers;

namespace Configurator.Shared.Models.DeviceStatus;

public record FmbDeviceStatus : CommonDeviceStatus
{
    /// <summary>
    /// A null rawStatuses throws NullReferenceException, as its members are read unchecked.
    /// </summary>
    public FmbDeviceStatus(StatusesRaw rawStatuses)
    {
        DoutInformation = rawStatuses.DoutsStatuses;
        BeaconInformation = rawStatuses.BeaconsStatuses;
        this.IoStatuses = rawStatuses.IoStatuses;
    }

    public IEnumerable<Dout> DoutInformation { get; set; }
    public BeaconsModel BeaconInformation { get; set; }
}
