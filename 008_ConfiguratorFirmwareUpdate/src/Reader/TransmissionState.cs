/*
 * The stages of a transmission, from initialization through the data counts to its end.
 */
namespace Configurator.Firmware.Update.Reader;

public enum TransmissionState
{
    Initializing,
    TransmissionTotalDataCount,
    TransmissionCorruptedDataCount,
    TransmissionValidDataCount,
    TransmissionEnded
}
