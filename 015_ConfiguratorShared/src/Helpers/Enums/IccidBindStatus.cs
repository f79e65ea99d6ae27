/*
 * Byte bind states 0 to 4, with Reading set apart at 0xFF (255).
 */
namespace Configurator.Shared.Helpers.Enums
{
    public enum IccidBindStatus : byte
    {
        BindNone = 0x00,
        BindInitializing = 0x01,
        Bind = 0x02,
        Locked = 0x03,
        ForceLocked = 0x04,
        Reading = 0xFF,
    }
}
