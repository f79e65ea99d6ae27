/*
 * Fills an FtSimSecurityStatus from the ModemSimStatuses case of an STParameter, through a
 * one-entry static table exposed by the StatusMappings override.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Configurator.Shared.Models.DeviceStatus;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.Core.Models.DeviceStatusMappers
{
    public class FtSimSecurityStatusMapper : FtGenericStatusMapper<FtSimSecurityStatus, Action<FtSimSecurityStatus, STParameter>>
    {
        private static readonly Dictionary<STParameter.ParamOneofCase, Action<FtSimSecurityStatus, STParameter>>
            StatusMappingsTable = new()
            {
                {
                    STParameter.ParamOneofCase.ModemSimStatuses, (status, value) =>
                    {
                        // If several slots report Active, the last one wins; if none does,
                        // ActiveSimIndex keeps its previous value.
                        foreach (var item in value.ModemSimStatuses.Statuses)
                        {
                            if (item.Active) status.ActiveSimIndex = item.SimSlot;
                        }
                        // ToArray copies the statuses into a new array, so the stored array
                        // doesn't follow later changes to the message's list.
                        status.SimStatuses = value.ModemSimStatuses.Statuses.ToArray();
                    }
                }
            };

        protected override IReadOnlyDictionary<STParameter.ParamOneofCase, Action<FtSimSecurityStatus, STParameter>>
            StatusMappings =>
            StatusMappingsTable;
    }
}
