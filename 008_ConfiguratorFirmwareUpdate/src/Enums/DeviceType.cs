/*
 * Device type codes; Ft is an alias with FT's value 6, so both compare equal.
 */
namespace Configurator.Firmware.Update.Enums;

public enum DeviceType
{
    Unknown = 0,
    FM = 1,
    AT = 2,
    TM = 3,
    FMB = 4,
    TSM = 5,
    FT = 6,
    Ft = FT,
}
