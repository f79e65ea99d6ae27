/*
 * Fills an FtGnssLocationStatus from the GnssPos case of an STParameter, through a one-entry
 * static table exposed by the StatusMappings override.
 */
using System;
using System.Collections.Generic;
using Configurator.Shared.Models.DeviceStatus;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.Core.Models.DeviceStatusMappers
{
    public class FtGnssLocationStatusMapper : FtGenericStatusMapper<FtGnssLocationStatus, Action<FtGnssLocationStatus, STParameter>>
    {
        private static readonly Dictionary<STParameter.ParamOneofCase, Action<FtGnssLocationStatus, STParameter>>
            StatusMappingsTable = new()
            {
                {
                    STParameter.ParamOneofCase.GnssPos, (obj, value) =>
                    {
                        // Position values are copied without conversion, so they keep whatever
                        // units the message carries.
                        obj.Latitude = value.GnssPos.Lat;
                        obj.Longitude = value.GnssPos.Lon;
                        obj.AltitudeMeters = value.GnssPos.Alt;
                        // Course lands in AngleDegrees, and GsMs lands in SpeedMetersPerSecond.
                        obj.AngleDegrees = value.GnssPos.Course;
                        obj.SpeedMetersPerSecond = value.GnssPos.GsMs;
                    }
                }
            };

        protected override IReadOnlyDictionary<STParameter.ParamOneofCase, Action<FtGnssLocationStatus, STParameter>>
            StatusMappings => StatusMappingsTable;
    }
}
