using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses;

/// <summary>
/// A reply frame taken apart: its id, payload and CRC, the whole frame, and whether the CRC held.
/// </summary>
public sealed class AdvancedResponse : IAdvancedResponse
{
    public AdvancedResponse(ResponseId responseId, byte[] payload, ushort crc, bool isValid, byte[] binary)
    {
        ResponseId = responseId;
        Payload = payload;
        Crc = crc;
        IsValid = isValid;
        Binary = binary;
    }

    public byte[] Binary { get; }

    public ushort Crc { get; }

    public bool IsValid { get; }

    public byte[] Payload { get; }

    public ushort PayloadLength => (ushort)(Payload?.Length ?? 0);

    public ResponseId ResponseId { get; }
}
