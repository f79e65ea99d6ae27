using Jalterex.Tms.ProtoMessages;

namespace Configurator.Core.Models.DeviceStatusMappers;

/// <summary>
/// The bits of an FT report's enabled-constellations mask, as 022's Constellations numbers them
/// (IRNSS is NavIC there).
/// </summary>
[Flags]
public enum GnssConstellationFlags : uint
{
    Gps = (uint)Constellations.GnssConstelationGps,
    Glonass = (uint)Constellations.GnssConstelationGlonass,
    Galileo = (uint)Constellations.GnssConstelationGalileo,
    Beidou = (uint)Constellations.GnssConstelationBeidou,
    Irnss = (uint)Constellations.GnssConstelationNavic
}
