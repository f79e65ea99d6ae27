using System;
using System.Collections.Generic;
using System.Text;
using Configurator.Base.Converters;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

/// <summary>
/// The head every file management reply starts with, as the upload, download and file info
/// parsers read it: status id (2 bytes), a skipped byte, the answer type, the Status id (2 bytes),
/// a skipped byte and the return code; then text fields as 2-byte id, 1-byte length and ASCII.
/// </summary>
internal static class FileManagementReply
{
    public const int HeadLength = 8;

    /// <summary>
    /// The return code, once the head is whole and of the expected answer type (the number of the
    /// file management command answered).
    /// </summary>
    public static Result<ReturnCode> ReadReturnCode(AdvancedResponse response, byte answerType)
    {
        var payload = response?.Payload;
        if (response is not { IsValid: true } || payload.Length < HeadLength
            || ReadShort(payload, 0) != (short)DataType.DataTransferProtocolStatus
            || payload[3] != answerType
            || ReadShort(payload, 4) != (short)ParameterId.Status)
        {
            return Result.Fail<ReturnCode>(Resources.InvalidResponse);
        }

        return Result.Ok((ReturnCode)payload[7]);
    }

    /// <summary>
    /// The message for a return code other than Success.
    /// </summary>
    public static string ErrorOf(ReturnCode code) => code switch
    {
        ReturnCode.GeneralError => Resources.GeneralError,
        ReturnCode.FileWasNotFound => Resources.FileWasNotFound,
        ReturnCode.WrongDownloadPathWasSpecified => Resources.WrongDownloadPathWasSpecified,
        ReturnCode.OneOrMoreIncorrectParametersWerePassed => Resources.OneOrMoreIncorrectParametersWerePassed,
        _ => Resources.UnexpectedError,
    };

    /// <summary>
    /// The text fields from position on; a field running past the end is a failure.
    /// </summary>
    public static Result<List<string>> ReadTexts(byte[] payload, int position)
    {
        var texts = new List<string>();
        while (position + 3 <= payload.Length)
        {
            var length = payload[position + 2];
            position += 3;
            if (position + length > payload.Length)
            {
                return Result.Fail<List<string>>(Resources.InvalidResponse);
            }

            texts.Add(Encoding.ASCII.GetString(payload, position, length));
            position += length;
        }

        return Result.Ok(texts);
    }

    private static short ReadShort(byte[] payload, int position) =>
        (short)ByteToValueConverterFactory.Default.Get<short>().Convert(payload[position..(position + 2)]);
}
