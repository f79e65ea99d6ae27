/*
 * Maps internal statuses onto an FmbGnssStatus. A static table ties each id to a setter for fix
 * and module state, fix time, packet count, and the visible and in-use satellite counts for each
 * constellation plus totals.
 */
using System;
using System.Collections.Generic;
using Configurator.Shared.DeviceInternalStatuses;
using Configurator.Shared.Models.DeviceStatus;

namespace Configurator.Core.Models.DeviceStatusMappers
{
    public class FmbGnssStatusMapper : FmbGenericStatusMapper<FmbGnssStatus, Action<FmbGnssStatus, InternalStatus>>
    {
        protected override IReadOnlyDictionary<uint, Action<FmbGnssStatus, InternalStatus>> StatusMappings => StatusMappingsTable;

        /// <summary>
        /// Ids are grouped by constellation rather than sorted, so the visible and in-use counts
        /// for one system sit together even though their ids are far apart. A duplicate key here
        /// would throw when the type is first initialized. Convert.ToInt32 maps a null Value to 0
        /// and throws OverflowException for values beyond int range.
        /// </summary>
        private static readonly Dictionary<uint, Action<FmbGnssStatus, InternalStatus>> StatusMappingsTable = new()
        {
            { 0x100, (obj, value) => obj.FixStatus = ((byte?)value.Value).GetValueOrDefault() },
            { 0x101, (obj, value) => obj.ModuleStatus = ((byte?)value.Value).GetValueOrDefault() },
            { 0x102, (obj, value) => obj.FixTimeSeconds = Convert.ToInt32(value.Value) },
            { 0x110, (obj, value) => obj.GnssPacketsCount = Convert.ToInt32(value.Value) },

            { 0x104, (obj, value) => obj.GpsVisibleCount = Convert.ToInt32(value.Value) },
            { 0x113, (obj, value) => obj.GpsInUseCount = Convert.ToInt32(value.Value) },

            { 0x106, (obj, value) => obj.GlonassVisibleCount = Convert.ToInt32(value.Value) },
            { 0x115, (obj, value) => obj.GlonassInUseCount = Convert.ToInt32(value.Value) },

            { 0x107, (obj, value) => obj.BeiDouVisibleCount = Convert.ToInt32(value.Value) },
            { 0x116, (obj, value) => obj.BeiDouInUseCount = Convert.ToInt32(value.Value) },

            { 0x105, (obj, value) => obj.GalileoVisibleCount = Convert.ToInt32(value.Value) },
            { 0x114, (obj, value) => obj.GalileoInUseCount = Convert.ToInt32(value.Value) },

            { 0x117, (obj, value) => obj.IrnssVisibleCount = Convert.ToInt32(value.Value) },
            { 0x118, (obj, value) => obj.IrnssInUseCount = Convert.ToInt32(value.Value) },

            { 0x108, (obj, value) => obj.TotalVisibleCount = Convert.ToInt32(value.Value) },
            { 0x111, (obj, value) => obj.TotalInUseCount = Convert.ToInt32(value.Value) },
        };
    }
}
