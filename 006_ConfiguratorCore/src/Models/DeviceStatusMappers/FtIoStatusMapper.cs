/*
 * Gives the generic status mapper a table from parameter case to setter. Its only entry, for
 * IoElementsBase, copies the reported IO elements into an array on FtIoStatuses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Configurator.Shared.DeviceInternalStatuses.ResponseMappers;
using Configurator.Shared.Models.DeviceStatus;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.Core.Models.DeviceStatusMappers;

public class FtIoStatusMapper : FtGenericStatusMapper<FtIoStatuses, Action<FtIoStatuses, STParameter>>
{
    private static readonly Dictionary<STParameter.ParamOneofCase, Action<FtIoStatuses, STParameter>>
        StatusMappingsTable =
            new()
            {
                {
                    STParameter.ParamOneofCase.IoElementsBase, (obj, value) =>
                    {
                        // ToArray copies the repeated field into an array taken at mapping time.
                        obj.StParamIoValues = value.IoElementsBase.IoElements.ToArray();
                    }
                },
            };

    protected override IReadOnlyDictionary<STParameter.ParamOneofCase, Action<FtIoStatuses, STParameter>>
        StatusMappings => StatusMappingsTable;
}
