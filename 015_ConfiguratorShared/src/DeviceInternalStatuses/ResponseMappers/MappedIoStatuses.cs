using System.Collections.Generic;
using Configurator.LayoutModels.Lls;
using Configurator.Shared.Models.DeviceStatus;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.Shared.DeviceInternalStatuses.ResponseMappers;

/// <summary>
/// IO values of an FMB status reply: the listed IO items, and those that come from external data.
/// </summary>
public record MappedIoStatuses : IoStatuses
{
    public List<InternalStatus> IoItemStatuses { get; set; } = new();

    public List<InternalStatus> IoExternalStatuses { get; set; } = new();

    public List<InternalStatus> FmsIoStatuses { get; set; } = new();

    public List<InternalStatus> TachographIoStatuses { get; set; } = new();

    public List<LlsSensor> LlsSensorsStatuses { get; set; } = new();

    public List<LockInternalStatuses> Tst100LockStatuses { get; set; } = new();
}

/// <summary>
/// The lock state and battery level of one lock, with the IO ids they are read from.
/// </summary>
public class LockInternalStatuses
{
    public int LockStatusId { get; set; }

    public int LockStatusValue { get; set; }

    public int BatteryLevelStatusId { get; set; }

    public int BatteryLevelStatusValue { get; set; }
}

/// <summary>
/// IO values of an FT status reply as the device sends them.
/// </summary>
public record FtIoStatuses : IoStatuses
{
    public STParamIOElements.Types.STParamIOValue[] StParamIoValues { get; set; }
}
