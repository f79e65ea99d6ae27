/*
 * Firmware update stages numbered from 0 in declared order, so inserting a member renumbers every
 * later one.
 */
namespace Configurator.Shared.Conventions
{
    public enum FirmwareUpdateState
    {
        Unknown = 0x00,
        Requested,
        InternalError,
        Error,
        Initializing,
        UartMode,
        TransmittionStart,
        Transmiting,
        TransmittionEnd,
        Rebooting,
        End,
        Reconnected,
        TwoStages,
    }
}
