/*
 * Fills an FmbSimSecurityStatus from internal statuses keyed by uint id. A static table pairs two
 * ids with setters, and the StatusMappings override hands that table to the inherited generic
 * mapper.
 */
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.DeviceInternalStatuses;
using System;
using System.Collections.Generic;

namespace Configurator.Core.Models.DeviceStatusMappers
{
    public class FmbSimSecurityStatusMapper : FmbGenericStatusMapper<FmbSimSecurityStatus, Action<FmbSimSecurityStatus, InternalStatus>>
    {
        private static readonly Dictionary<uint, Action<FmbSimSecurityStatus, InternalStatus>> StatusMappingsTable =
            new()
            {
                {
                    559, (obj, value) =>
                    {
                        // Convert.ToInt64 widens the stored value to long, whatever numeric type
                        // it holds.
                        obj.SimImsi = Convert.ToInt64(value.Value!);
                    }
                }, 
                {
                    558, (obj, value) =>
                    {
                        // A null Value leaves ActiveSimIndex at 0 rather than null.
                        obj.ActiveSimIndex = (byte?)value.Value ?? 0;
                    }
                },
            };

        protected override IReadOnlyDictionary<uint, Action<FmbSimSecurityStatus, InternalStatus>> StatusMappings =>
            StatusMappingsTable;
    }
}
