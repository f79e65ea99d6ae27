/*
 * Validates a one-byte ICCID bind status reply and returns it as an IccidBindStatus. Checks run in
 * order: null response, invalid response, a payload length other than 1, then a byte outside the
 * defined enum values. Each failure wraps its reason in the ICCID bind status parsing message.
 */
using Configurator.Shared.Helpers.Enums;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

public static class IccidBindStatusResponseParser
{
    public static Result<IccidBindStatus> GetValue(AdvancedResponse response)
    {
        if (response == null)
        {
            return Result.Fail<IccidBindStatus>(GetErrorMessage(Resources.ResponseIsNull));
        }

        if (!response.IsValid)
        {
            return Result.Fail<IccidBindStatus>(GetErrorMessage(Resources.InvalidResponse));
        }

        if (response.PayloadLength != 1)
        {
            return Result.Fail<IccidBindStatus>(
                GetErrorMessage(
                    $"{string.Format(Resources.InvalidPayloadSizeExpected1ReceivedFmt0, response.PayloadLength)}"));
        }

        // A defined byte is cast directly, so the status value equals the raw byte.
        var result = Enum.IsDefined(typeof(IccidBindStatus), response.Payload[0]);

        return !result
            ? Result.Fail<IccidBindStatus>(GetErrorMessage(
                $"{string.Format(Resources.UnknownStatusExpectedOneFrom01234ReceivedFmt0, response.Payload[0])}"))
            : Result.Ok((IccidBindStatus)response.Payload[0]);
    }

    private static string GetErrorMessage(string error)
    {
        return string.Format(Resources.AnErrorOccuredWhileParsingICCIDBindStatusACKFmt0, error);
    }
}
