/*
 * Parses the acknowledgement to a file upload request and returns the single byte at offset 11,
 * the value of the WithoutAckFramesCount field. A position cursor walks fields laid out as a type
 * id, a skipped byte and a value, checking a marker byte of 1, the status parameter id and the
 * return code in turn. Non-success codes are logged and mapped to resource messages. Payload
 * length is checked twice: 8 bytes before the return code and 12 before the final field.
 */
using System;
using Configurator.Base.Converters;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using NLog;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

public sealed class UploadParser
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    private readonly AdvancedResponse _advancedResponse;

    public UploadParser(AdvancedResponse advancedResponse)
    {
        _advancedResponse = advancedResponse;
    }

    public Result<byte> GetValue()
    {
        // Null and invalid responses get distinct messages, and both are wrapped.
        if (_advancedResponse == null)
            return Result.Fail<byte>(GetErrorMessage(Resources.UploadingResponseIsNull));

        if (!_advancedResponse.IsValid)
            return Result.Fail<byte>(GetErrorMessage(Resources.InvalidUploadingResponse));

        // 8 bytes reach the return code at byte 7.
        if (_advancedResponse.Payload == null || _advancedResponse.Payload.Length < 8)
            return Result.Fail<byte>(GetErrorMessage(Resources.InvalidUploadingResponse));

        var converter = ByteToValueConverterFactory.Default.Get<Int16>();

        var position = 0;

        var statusTransferProtocolIdBytes = new byte[2];
        Buffer.BlockCopy(_advancedResponse.Payload, 0, statusTransferProtocolIdBytes, 0, 2);
        var statusTransferProtocolId = (Int16)converter.Convert(statusTransferProtocolIdBytes);

        if (statusTransferProtocolId != (Int16)DataType.DataTransferProtocolStatus)
            return Result.Fail<byte>(GetErrorMessage(
                string.Format(Resources.IncorrectParameterReceivedExpectedAnswerTypeReceivedIdFmt0,
                    statusTransferProtocolId)));

        // Skips the 2-byte type id and byte 2 to reach the marker at byte 3, which must be 1.
        position += 3;

        var dataTypeStatus = _advancedResponse.Payload[position];

        if (dataTypeStatus != 1)
            return Result.Fail<byte>(GetErrorMessage(
                string.Format(Resources.IncorrectAnswerTypeValueExpected1ReceivedFmt0, dataTypeStatus)));

        position++;

        var parameterIdBytes = new byte[2];
        Buffer.BlockCopy(_advancedResponse.Payload, position, parameterIdBytes, 0, 2);
        var parameterId = (Int16)converter.Convert(parameterIdBytes);

        if (parameterId != (Int16)ParameterId.Status)
            return Result.Fail<byte>(GetErrorMessage(
                string.Format(Resources.IncorrectParameterReceivedExpectedReturnCodeReceivedIdFmt0, parameterId)));

        // Moves past the parameter id at bytes 4 and 5 and byte 6 to the return code at byte 7.
        position += 3;

        var returnCode = _advancedResponse.Payload[position];

        // Return-code and frame-type failures bypass the GetErrorMessage wrapper, so they carry
        // only their own text.
        if (returnCode != (byte)ReturnCode.Success)
        {
            return Result.Fail<byte>(GetReturnCodeValueIfError(returnCode));
        }

        // 12 covers the type id at bytes 8 and 9, skipped byte 10 and the one-byte value at 11.
        if (_advancedResponse.Payload.Length < 12)
            return Result.Fail<byte>(GetErrorMessage(Resources.InvalidUploadingResponse));

        position++;

        var framesToAckTypeBytes = new byte[2];
        Buffer.BlockCopy(_advancedResponse.Payload, position, framesToAckTypeBytes, 0, 2);
        var framesToAckType = (Int16)converter.Convert(framesToAckTypeBytes);

        if (framesToAckType != (Int16)DataType.WithoutAckFramesCount)
            return Result.Fail<byte>(string.Format(
                Resources.IncorrectParameterReceivedExpectedNumberOfFramesBeforeACKReceivedIdFmt0, framesToAckType));

        position += 3;

        // position is 11 here: 7 + 1 + 3.
        return Result.Ok(_advancedResponse.Payload[position]);
    }

    /// <summary>
    /// Each case logs a fixed English line and returns a resource message; the default case logs
    /// the numeric code and returns the generic unexpected error text.
    /// </summary>
    private static string GetReturnCodeValueIfError(short returnCode)
    {
        switch (returnCode)
        {
            case (short)ReturnCode.GeneralError:
                Logger.Error("File upload failed. General error. Sent if there is not enough information to describe error.");
                return Resources.FileUploadFailed;
            case (short)ReturnCode.FileAlreadyExists:
                Logger.Error("File upload failed. File already exists. Delete old file before sending new one");
                return Resources.FileExistsDeleteOld;
            case (short)ReturnCode.WrongParametersWerePassedToRequest:
                Logger.Error("File upload failed. Wrong parameters were passed to request");
                return Resources.InvalidFileUploadRequest;
            case (short)ReturnCode.ThereIsNotEnoughSpaceToUploadFile:
                Logger.Error("File upload failed. There is not enough space to upload file");
                return Resources.NotEnoughSpaceForFile;
            default:
                Logger.Error($"File upload failed. Unexpected return code: {returnCode}");
                return Resources.UnexpectedError;
        }
    }

    /// <summary>
    /// Uses the same format string as the wrapper in FileInfoParser.
    /// </summary>
    private static string GetErrorMessage(string error)
    {
        return string.Format(Resources.AnErrorOccuredWhileParsingFileUploadACKFmt0, error);
    }
}
