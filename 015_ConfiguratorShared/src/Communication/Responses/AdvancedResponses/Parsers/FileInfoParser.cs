/*
 * Reads a device's file information reply into a DeviceFileInfo holding a file id and a size. A
 * position cursor walks fields laid out as a 2-byte type id, one skipped byte and a value, and
 * checks each type id or marker before reading on. The status return code decides the path:
 * record-not-found succeeds with id and size both 0, any other non-success code fails with a
 * mapped message, and only success goes on to the id and size fields.
 */
using Configurator.Base.Converters;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

public sealed class FileInfoParser
{
    private readonly AdvancedResponse _response;

    public FileInfoParser(AdvancedResponse response)
    {
        _response = response;
    }

    public Result<DeviceFileInfo> GetValue()
    {
        if (_response == null || !_response.IsValid)
            return Result.Fail<DeviceFileInfo>(Resources.InvalidResponse);

        // 8 bytes cover everything up to the return code at byte 7; the 22-byte check waits until
        // success is known, so short not-found replies still parse.
        if (_response.Payload == null || _response.Payload.Length < 8)
            return Result.Fail<DeviceFileInfo>(GetErrorMessage(Resources.InvalidResponse));

        var converterShort = ByteToValueConverterFactory.Default.Get<Int16>();
        var converterInt = ByteToValueConverterFactory.Default.Get<Int32>();

        // Cursor into Payload; each += 3 jumps over a 2-byte type id and its skipped byte to the
        // value.
        var position = 0;

        var statusTransferProtocolBytes = new byte[2];
        Buffer.BlockCopy(_response.Payload, 0, statusTransferProtocolBytes, 0, 2);
        var statusTransferProtocolStatus = (Int16)converterShort.Convert(statusTransferProtocolBytes);

        if (statusTransferProtocolStatus != (Int16)DataType.DataTransferProtocolStatus)
            return Result.Fail<DeviceFileInfo>(
                GetErrorMessage(string.Format(Resources.IncorrectParameterReceivedExpectedAnswerTypeReceivedIdFmt0,
                    statusTransferProtocolStatus)));

        // Moves from the type id at bytes 0 and 1, past byte 2, to the marker at byte 3, which
        // must be 4.
        position += 3;

        var answerTypeValueByte = _response.Payload[position];

        if (answerTypeValueByte != 4)
            return Result.Fail<DeviceFileInfo>(
                GetErrorMessage(string.Format(Resources.IncorrectAnswerTypeValueExpected4ReceivedFmt0,
                    answerTypeValueByte)));

        position++;

        var idBytes = new byte[2];
        Buffer.BlockCopy(_response.Payload, position, idBytes, 0, 2);
        var id = (Int16)converterShort.Convert(idBytes);

        if (id != (Int16)ParameterId.Status)
            return Result.Fail<DeviceFileInfo>(
                GetErrorMessage(string.Format(Resources.IncorrectParameterReceivedExpectedReturnCodeReceivedIdFmt0,
                    id)));

        position += 3;

        var returnCode = _response.Payload[position];

        // Not-found counts as a result, not an error: id 0 and size 0.
        if (returnCode == (byte)ReturnCode.RecordNotFound)
        {
            return Result.Ok(new DeviceFileInfo(0, 0));
        }

        if (returnCode != (byte)ReturnCode.Success)
        {
            return Result.Fail<DeviceFileInfo>(GetErrorMessage(GetReturnCodeValueIfError(returnCode)));
        }

        // 22 is the end of the 4-byte size value at bytes 18 to 21.
        if (_response.Payload.Length < 22)
            return Result.Fail<DeviceFileInfo>(GetErrorMessage(Resources.InvalidResponse));

        // From the return code at byte 7 to the file id type id at bytes 8 and 9, which must be 7;
        // the 4-byte id value follows at bytes 11 to 14.
        position++;

        var fileIdTypeIdBytes = new byte[2];
        Buffer.BlockCopy(_response.Payload, position, fileIdTypeIdBytes, 0, 2);
        var fileIdTypeId = (Int16)converterShort.Convert(fileIdTypeIdBytes);

        if (fileIdTypeId != 7)
            return Result.Fail<DeviceFileInfo>(
                GetErrorMessage(string.Format(Resources.IncorrectParameterReceivedExpectedReturnCodeReceivedIdFmt0,
                    fileIdTypeId)));

        position += 3;

        var fileIdBytes = new byte[4];
        Buffer.BlockCopy(_response.Payload, position, fileIdBytes, 0, 4);
        var fileId = (int)converterInt.Convert(fileIdBytes);

        position += 4;

        // The size type id at bytes 15 and 16 must be 12; the 4-byte size value sits at bytes 18
        // to 21.
        var fileSizeTypeIdBytes = new byte[2];
        Buffer.BlockCopy(_response.Payload, position, fileSizeTypeIdBytes, 0, 2);
        var fileSizeTypeId = (Int16)converterShort.Convert(fileSizeTypeIdBytes);

        if (fileSizeTypeId != 12)
            return Result.Fail<DeviceFileInfo>(GetErrorMessage(
                string.Format(Resources.IncorrectParameterReceivedExpectedReturnCodeReceivedIdFmt0, fileSizeTypeId)));

        position += 3;

        var fileSizeIdBytes = new byte[4];
        Buffer.BlockCopy(_response.Payload, position, fileSizeIdBytes, 0, 4);
        var fileSize = (int)converterInt.Convert(fileSizeIdBytes);

        return Result.Ok(new DeviceFileInfo(fileId, fileSize));
    }

    /// <summary>
    /// The byte code widens to short before matching; four codes get their own text, and any other
    /// is formatted by number.
    /// </summary>
    private string GetReturnCodeValueIfError(short returnCode)
    {
        switch (returnCode)
        {
            case (short)ReturnCode.GeneralError:
                return Resources
                    .GeneralErrorSentIfThereIsNotEnoughInformationToDescribeError;
            case (short)ReturnCode.FileAlreadyExists:
                return Resources.FileAlreadyExistsDeleteOldFileBeforeSendingNewOne;
            case (short)ReturnCode.WrongParametersWerePassedToRequest:
                return Resources.WrongParametersWerePassedToRequest;
            case (short)ReturnCode.ThereIsNotEnoughSpaceToUploadFile:
                return Resources.ThereIsNotEnoughSpaceToUploadFile;
            default:
                return string.Format(Resources.UnexpectedReturnCodeFmt0, returnCode);
        }
    }

    /// <summary>
    /// Every failure after the first null-or-invalid check goes through this wrapper, so those
    /// messages share one prefix format.
    /// </summary>
    private static string GetErrorMessage(string error)
    {
        return string.Format(Resources.AnErrorOccuredWhileParsingFileUploadACKFmt0,
            error);
    }
}
