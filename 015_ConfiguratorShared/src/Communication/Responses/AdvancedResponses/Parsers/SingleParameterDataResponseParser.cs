/*
 * Extracts one 64-bit signed value from a single parameter data reply. After the null and validity
 * checks, bytes 0 and 1 must convert to 784 and byte 2 must be 7. The value is then read
 * big-endian from bytes 3 to 10. Every failure is wrapped in the single parameter data parsing
 * message.
 */
using Configurator.Base.Converters;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

public static class SingleParameterDataResponseParser
{
    public static Result<long> GetValue(AdvancedResponse response)
    {
        if (response == null)
        {
            return Result.Fail<long>(GetErrorMessage(Resources.ResponseIsNull));
        }

        if (!response.IsValid)
        {
            return Result.Fail<long>(GetErrorMessage(Resources.InvalidResponse));
        }

        // 11 bytes are the 2-byte id, 1 type byte and 8 value bytes.
        if (response.Payload == null || response.Payload.Length < 11)
        {
            return Result.Fail<long>(GetErrorMessage(Resources.InvalidResponse));
        }

        var converter = ByteToValueConverterFactory.Default.Get<Int16>();

        var protocolStatusIdBytes = new byte[2];
        Buffer.BlockCopy(response.Payload, 0, protocolStatusIdBytes, 0, 2);
        var protocolStatusId = (Int16)converter.Convert(protocolStatusIdBytes);

        if (protocolStatusId != 784)
        {
            return Result.Fail<long>(GetErrorMessage(string.Format(
                Resources.IncorrectParameterReceivedExpectedStatusTransferProtocolFeaturesReceivedIdFmt0,
                protocolStatusId)));
        }

        var dataType = response.Payload[2];
        if (dataType != 7)
        {
            return Result.Fail<long>(GetErrorMessage(
                string.Format(Resources.IncorrectDataTypeExpected7ReceivedIdFmt0, dataType)));
        }

        // Read big-endian whatever order the id converter uses; for example, bytes 3 to 10 of 00
        // 00 00 00 00 00 01 2C give 300.
        return Result.Ok(EndianBitConverter.Big.ToInt64(response.Payload, 3));
    }

    private static string GetErrorMessage(string error)
    {
        return string.Format(Resources.AnErrorOccuredWhileParsingSingleParameterDataACKFmt0,
            error);
    }
}
