/*
 * Fills an FtGnssStatus from three STParameter oneof cases (module status, satellite counts and
 * module version) via a static setter table that the StatusMappings override exposes to the
 * inherited generic mapper. The satellite case reads a bitmask of enabled constellations. For each
 * of five constellations it either copies the in-view and in-use counts or writes fixed
 * placeholder values, so a disabled constellation can be told apart from an enabled one that sees
 * no satellites.
 */
using System;
using System.Collections.Generic;
using Configurator.Shared.Models.DeviceStatus;
using Jalterex.Tms.ProtoMessages;

namespace Configurator.Core.Models.DeviceStatusMappers
{
    public class FtGnssStatusMapper : FtGenericStatusMapper<FtGnssStatus, Action<FtGnssStatus, STParameter>>
    {
        // FM Eco and other devices with older firmware might not report enabled constellations, default value must be set.
        private const uint DefaultEnabledConstellations = 31;

        private static readonly Dictionary<STParameter.ParamOneofCase, Action<FtGnssStatus, STParameter>>
            StatusMappingsTable = new()
            {
                {
                    STParameter.ParamOneofCase.GnssStatus, (gnssStatus, value) =>
                    {
                        // Module status is copied as is, fix times and the NMEA packet count are
                        // widened to long, and the fix value is narrowed to a byte by Convert.
                        gnssStatus.ModuleStatus = value.GnssStatus.Status;
                        gnssStatus.TimeToFirstFixMs = Convert.ToInt64(value.GnssStatus.TtffMs);
                        gnssStatus.TimeToLastFixMs = Convert.ToInt64(value.GnssStatus.TtlfMs);
                        gnssStatus.FixStatus = Convert.ToByte(value.GnssStatus.Fix);
                        gnssStatus.GnssPacketsCount = Convert.ToInt64(value.GnssStatus.NmeaCnt);
                    }
                },
                {
                    STParameter.ParamOneofCase.GnssSatInfo, (gnssStatus, value) =>
                    {
                        var enabledConstellations = value.GnssSatInfo.EnabledConstellations;
                        // A zero mask is treated as missing and replaced by the default, so every
                        // flag test below then runs against DefaultEnabledConstellations.
                        if (enabledConstellations == 0)
                        {
                            enabledConstellations = DefaultEnabledConstellations;
                        }

                        // Each constellation block has the same shape: if all bits of its flag are
                        // set in the mask, the reported counts are copied; otherwise visible is
                        // set to 0 and in-use to -1. For example, if the mask has only the Gps and
                        // Galileo flags, then Glonass, BeiDou and Irnss all end up with 0 visible
                        // and -1 in use.
                        if ((enabledConstellations & (uint)GnssConstellationFlags.Gps) == (uint)GnssConstellationFlags.Gps)
                        {
                            gnssStatus.GpsVisibleCount = Convert.ToInt32(value.GnssSatInfo.GpsInView);
                            gnssStatus.GpsInUseCount = Convert.ToInt32(value.GnssSatInfo.GpsInUse);
                        }
                        else
                        {
                            gnssStatus.GpsVisibleCount = 0;
                            // -1 marks the constellation as disabled, which keeps it separate from
                            // an enabled constellation with 0 satellites in use.
                            gnssStatus.GpsInUseCount = -1;
                        }
                        
                        if ((enabledConstellations & (uint)GnssConstellationFlags.Glonass) == (uint)GnssConstellationFlags.Glonass)
                        {
                            gnssStatus.GlonassVisibleCount = Convert.ToInt32(value.GnssSatInfo.GlonassInView);
                            gnssStatus.GlonassInUseCount = Convert.ToInt32(value.GnssSatInfo.GlonassInUse);
                        }
                        else
                        {
                            gnssStatus.GlonassVisibleCount = 0;
                            gnssStatus.GlonassInUseCount = -1;
                        }

                        if ((enabledConstellations & (uint)GnssConstellationFlags.Galileo) == (uint)GnssConstellationFlags.Galileo)
                        {
                            gnssStatus.GalileoVisibleCount = Convert.ToInt32(value.GnssSatInfo.GalileoInView);
                            gnssStatus.GalileoInUseCount = Convert.ToInt32(value.GnssSatInfo.GalileoInUse);
                        }
                        else
                        {
                            gnssStatus.GalileoVisibleCount = 0;
                            gnssStatus.GalileoInUseCount = -1;
                        }

                        if ((enabledConstellations & (uint)GnssConstellationFlags.Beidou) == (uint)GnssConstellationFlags.Beidou)
                        {
                            gnssStatus.BeiDouVisibleCount = Convert.ToInt32(value.GnssSatInfo.BeidouInView);
                            gnssStatus.BeiDouInUseCount = Convert.ToInt32(value.GnssSatInfo.BeidouInUse);
                        }
                        else
                        {
                            gnssStatus.BeiDouVisibleCount = 0;
                            gnssStatus.BeiDouInUseCount = -1;
                        }

                        if ((enabledConstellations & (uint)GnssConstellationFlags.Irnss) == (uint)GnssConstellationFlags.Irnss)
                        {
                            gnssStatus.IrnssVisibleCount = Convert.ToInt32(value.GnssSatInfo.IrnssInView);
                            gnssStatus.IrnssInUseCount = Convert.ToInt32(value.GnssSatInfo.IrnssInUse);
                        }
                        else
                        {
                            gnssStatus.IrnssVisibleCount = 0;
                            gnssStatus.IrnssInUseCount = -1;
                        }
                        
                        // Totals are copied from the report rather than summed from the
                        // per-constellation counts, so the enabled mask does not filter them.
                        gnssStatus.TotalVisibleCount = Convert.ToInt32(value.GnssSatInfo.TotalInView);
                        gnssStatus.TotalInUseCount = Convert.ToInt32(value.GnssSatInfo.TotalInUse);
                    }
                },
                {
                    STParameter.ParamOneofCase.GnssInfo, (gnssStatus, value) =>
                    {
                        // GnssInfo supplies only the module version.
                        gnssStatus.GnssVersion = value.GnssInfo.Version;
                    }
                },
            };

        protected override IReadOnlyDictionary<STParameter.ParamOneofCase, Action<FtGnssStatus, STParameter>>
            StatusMappings => StatusMappingsTable;
    }
}
