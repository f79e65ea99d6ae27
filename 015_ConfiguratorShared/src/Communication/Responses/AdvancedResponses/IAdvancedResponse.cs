/*
 * A parsed reply frame: raw bytes, reply id, payload and its length, CRC, and validity.
 */
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses;

public interface IAdvancedResponse
{
    byte[] Binary { get; }

    ushort Crc { get; }

    bool IsValid { get; }

    byte[] Payload { get; }

    ushort PayloadLength { get; }

    ResponseId ResponseId { get; }
}
