using Configurator.Base.Communication;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Base.Converters;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses;

public static class ResponseExtensions
{
    // A reply frame is laid out as the command frame: protocol id (4), request id (4), response id
    // (2), payload length (2), payload, CRC (2) over request id, response id and payload.
    private const int HeaderLength = 12;
    private const int CrcLength = 2;

    /// <summary>
    /// Reads a reply frame; fails when it is too short or its response id is not one of expected.
    /// A CRC mismatch still gives a response, with IsValid false.
    /// </summary>
    public static Result<AdvancedResponse> ToAdvancedResponse(this Response response, params ResponseId[] expected)
    {
        var bytes = response?.Bytes ?? Array.Empty<byte>();
        if (bytes.Length < HeaderLength + CrcLength)
            return Result.Fail<AdvancedResponse>(Resources.InvalidResponse);

        var responseId = (ResponseId)EndianBitConverter.Big.ToUInt16(bytes, 8);
        if (expected is { Length: > 0 } && !expected.Contains(responseId))
            return Result.Fail<AdvancedResponse>(string.Format(Resources.FailedToGetFmt0, string.Join(",", expected)));

        var payloadLength = EndianBitConverter.Big.ToUInt16(bytes, 10);
        if (bytes.Length < HeaderLength + payloadLength + CrcLength)
            return Result.Fail<AdvancedResponse>(Resources.InvalidResponse);

        var payload = bytes.AsSpan(HeaderLength, payloadLength).ToArray();
        var crc = EndianBitConverter.Big.ToUInt16(bytes, HeaderLength + payloadLength);
        var isValid = Crc16.ComputeChecksum([.. bytes.AsSpan(4, 6), .. payload]) == crc;

        return Result.Ok(new AdvancedResponse(responseId, payload, crc, isValid,
            bytes.AsSpan(0, HeaderLength + payloadLength + CrcLength).ToArray()));
    }

    /// <summary>
    /// The count of replies still to come, which such a reply holds as a big-endian number of 1 to
    /// 4 bytes.
    /// </summary>
    public static Result<int> ToAdditionalResponsesCount(this AdvancedResponse response, ResponseId expected)
    {
        if (response == null || response.ResponseId != expected || response.PayloadLength is 0 or > 4)
            return Result.Fail<int>(string.Format(Resources.FailedToGetFmt0, expected));

        return Result.Ok(response.Payload.Aggregate(0, (count, b) => (count << 8) | b));
    }
}
