/*
 * Chooses which firmware a flash operation writes: modem or BlueNrg.
 */
namespace Configurator.Firmware.Update.Enums;

public enum FlashType
{
    ModemFirmware,
    BlueNrgFirmware
}
