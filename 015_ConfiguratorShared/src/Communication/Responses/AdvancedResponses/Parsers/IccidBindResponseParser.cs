/*
 * Validates a one-byte ICCID bind reply and returns it as an IccidBindReturnCode. Checks run in
 * order: null response, invalid response, a payload length other than 1, then a byte that is not a
 * defined enum value. Each failure is a Result whose text wraps the specific reason in the ICCID
 * bind status parsing message.
 */
using Configurator.Shared.Helpers.Enums;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

public static class IccidBindResponseParser
{
    public static Result<IccidBindReturnCode> GetValue(AdvancedResponse response)
    {
        if (response == null)
        {
            return Result.Fail<IccidBindReturnCode>(GetErrorMessage(Resources.ResponseIsNull));
        }

        if (!response.IsValid)
        {
            return Result.Fail<IccidBindReturnCode>(GetErrorMessage(Resources.InvalidResponse));
        }

        if (response.PayloadLength != 1)
        {
            return Result.Fail<IccidBindReturnCode>(
                GetErrorMessage(
                    $"{string.Format(Resources.InvalidPayloadSizeExpected1ReceivedFmt0, response.PayloadLength)}"));
        }

        // The same byte is checked for definition and then cast, so the returned code equals the
        // raw byte value.
        var result = Enum.IsDefined(typeof(IccidBindReturnCode), response.Payload[0]);

        return !result
            ? Result.Fail<IccidBindReturnCode>(GetErrorMessage(
                $"{string.Format(Resources.UnknownStatusExpectedOneFrom01ReceivedFmt0, response.Payload[0])}"))
            : Result.Ok((IccidBindReturnCode)response.Payload[0]);
    }

    private static string GetErrorMessage(string error)
    {
        return string.Format(Resources.AnErrorOccuredWhileParsingICCIDBindStatusACKFmt0,
            error);
    }
}
