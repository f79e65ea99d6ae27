using System.Linq;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses;

public static class AckResponse
{
    /// <summary>
    /// Reads the status an acknowledgement holds as a big-endian number of 1 to 4 bytes; false for
    /// an invalid reply or another length.
    /// </summary>
    public static bool TryParse(AdvancedResponse response, out int status)
    {
        status = 0;
        if (response is not { IsValid: true } || response.PayloadLength is 0 or > 4)
            return false;

        status = response.Payload.Aggregate(0, (value, b) => (value << 8) | b);
        return true;
    }
}
