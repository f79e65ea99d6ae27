using System.Collections.Generic;
using Configurator.LayoutModels.Bluetooth.Beacons;
using Configurator.Shared.DeviceInternalStatuses.Douts;
using Configurator.Shared.DeviceInternalStatuses.ResponseMappers;

namespace Configurator.Shared.DeviceInternalStatuses.Mappers;

/// <summary>
/// Everything mapped from one FMB status reply, before it is shaped for the view.
/// </summary>
public class StatusesRaw
{
    public Dictionary<uint, InternalStatus> InternalStatuses { get; set; }

    public BeaconsModel BeaconsStatuses { get; set; }

    public ICollection<Dout> DoutsStatuses { get; set; }

    public MappedIoStatuses IoStatuses { get; set; }
}
