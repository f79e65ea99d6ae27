/*
 * Numeric identifiers for device families; FT is 10, leaving 6–9 unassigned.
 */
namespace Configurator.Firmware.Update.Enums;

public enum DeviceId
{
    Unknown = 0,
    FMB = 1,
    FMB640 = 2,
    FM36 = 3,
    FML = 4,
    FMB641 = 5,
    FT = 10,
}
