/*
 * The two outcomes a packet operation can return: Ack or AckWithC.
 */
namespace Configurator.Firmware.Update.Operations;

public enum PacketOperationResult
{
    Ack,
    AckWithC,
}
