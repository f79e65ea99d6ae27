using System.Collections.Generic;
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
}

/// <summary>
/// IO values of an FT status reply as the device sends them.
/// </summary>
public record FtIoStatuses : IoStatuses
{
    public STParamIOElements.Types.STParamIOValue[] StParamIoValues { get; set; }
}
