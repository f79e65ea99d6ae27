using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Base.Converters;
using Configurator.Base.Extensions;

namespace Configurator.Base.Communication;

/// <summary>
/// Lays out the part of an advanced command that its CRC covers: request id, command id and
/// payload, in the order they go on the wire.
/// </summary>
public static class PayloadToBufferConverter
{
    public static byte[] CreateBuffer(byte[] payloadBytes, int requestId, CommandId commandId)
    {
        return [.. EndianBitConverter.Big.GetBytes(requestId), .. commandId.Value(), .. payloadBytes];
    }
}
