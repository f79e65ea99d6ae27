/*
 * Fills an FmbGnssLocationStatus from internal statuses, using a static table that maps ids 0x109
 * to 0x10F to position, speed, heading and dilution fields.
 */
using System;
using System.Collections.Generic;
using Configurator.Shared.DeviceInternalStatuses;
using Configurator.Shared.Models.DeviceStatus;

namespace Configurator.Core.Models.DeviceStatusMappers
{
    public class FmbGnssLocationStatusMapper : FmbGenericStatusMapper<FmbGnssLocationStatus, Action<FmbGnssLocationStatus, InternalStatus>>
    {
        protected override IReadOnlyDictionary<uint, Action<FmbGnssLocationStatus, InternalStatus>> StatusMappings => StatusMappingsTable;

        /// <summary>
        /// Coordinates and altitude are read as double? and the rest as float?. GetValueOrDefault
        /// turns a null Value into 0, so a missing fix and a real zero look alike.
        /// </summary>
        private static readonly Dictionary<uint, Action<FmbGnssLocationStatus, InternalStatus>> StatusMappingsTable = new()
        {
            { 0x109, (obj, value) => obj.Latitude = ((double?)value.Value).GetValueOrDefault() },
            { 0x10A, (obj, value) => obj.Longitude = ((double?)value.Value).GetValueOrDefault() },
            { 0x10B, (obj, value) => obj.AltitudeMeters = ((double?)value.Value).GetValueOrDefault() },
            { 0x10C, (obj, value) => obj.SpeedKmH = ((float?)value.Value).GetValueOrDefault() },
            { 0x10D, (obj, value) => obj.AngleDegrees = ((float?)value.Value).GetValueOrDefault() },
            { 0x10E, (obj, value) => obj.Hdop = ((float?)value.Value).GetValueOrDefault() },
            { 0x10F, (obj, value) => obj.Pdop = ((float?)value.Value).GetValueOrDefault() },
        };
    }
}
