namespace Configurator.Shared.Models.DeviceStatus;

/// <summary>
/// Bits of the enabled-constellations mask in the satellite report, in the report's field order.
/// </summary>
[System.Flags]
public enum GnssConstellationFlags : uint
{
    Gps = 1,
    Galileo = 2,
    Glonass = 4,
    Beidou = 8,
    Irnss = 16,
}
