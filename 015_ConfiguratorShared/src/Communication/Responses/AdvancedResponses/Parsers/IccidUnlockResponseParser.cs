/*
 * Validates a one-byte ICCID unlock reply and returns it as an IccidUnlockReturnCode. It checks
 * for a null response, an invalid response, a payload length other than 1 and an undefined byte
 * value, in that order. Failures are wrapped in the same ICCID bind status message format that the
 * bind parsers use.
 */
using Configurator.Shared.Helpers.Enums;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

public static class IccidUnlockResponseParser
{
    public static Result<IccidUnlockReturnCode> GetValue(AdvancedResponse response)
    {
        if (response == null)
        {
            return Result.Fail<IccidUnlockReturnCode>(GetErrorMessage(Resources.ResponseIsNull));
        }

        if (!response.IsValid)
        {
            return Result.Fail<IccidUnlockReturnCode>(GetErrorMessage(Resources.InvalidResponse));
        }

        if (response.PayloadLength != 1)
        {
            return Result.Fail<IccidUnlockReturnCode>(
                GetErrorMessage(
                    $"{string.Format(Resources.InvalidPayloadSizeExpected1ReceivedFmt0, response.PayloadLength)}"));
        }

        // The byte that passes the definition check is cast unchanged into the result.
        var result = Enum.IsDefined(typeof(IccidUnlockReturnCode), response.Payload[0]);

        return !result
            ? Result.Fail<IccidUnlockReturnCode>(GetErrorMessage(
                $"{string.Format(Resources.UnknownStatusExpectedOneFrom01ReceivedFmt0, response.Payload[0])}"))
            : Result.Ok((IccidUnlockReturnCode)response.Payload[0]);
    }

    private static string GetErrorMessage(string error)
    {
        return string.Format(Resources.AnErrorOccuredWhileParsingICCIDBindStatusACKFmt0,
            error);
    }
}
