/*
 * Names each stage of a flash operation, from opening the port to waiting for a restart.
 */
namespace Configurator.Firmware.Update.Operations;

public enum FlashOperationState
{
    OpenPort,
    CreatePackets,
    EnterBootMode,
    Header,
    Transmit,
    EndOfTransmission,
    LastPacket,
    ClosePort,
    WaitForRestart
}
