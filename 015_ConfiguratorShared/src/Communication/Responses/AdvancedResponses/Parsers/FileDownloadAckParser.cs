/*
 * Parses the acknowledgement payload that opens a file download and, on success, returns a
 * DownloadItemBuilder sized for the transfer. The payload is a fixed 32-byte run of fields, each a
 * 2-byte type id, one skipped byte, then the value. Every type id and the status return code are
 * checked in order, and the first mismatch ends parsing with a failed Result. Only the packet
 * count, file size and checksum bytes reach the builder.
 */
using Configurator.Base.Converters;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

public sealed class FileDownloadAckParser
{
    private readonly AdvancedResponse _response;

    public FileDownloadAckParser(AdvancedResponse response)
    {
        _response = response;
    }

    public Result<DownloadItemBuilder> GetValue()
    {
        if (_response == null || !_response.IsValid)
            return Result.Fail<DownloadItemBuilder>(Resources.InvalidResponse);

        // 32 is the end of the last field, the protocol id value at bytes 28 to 31, so every
        // fixed-offset copy below stays inside the payload.
        if (_response.Payload == null || _response.Payload.Length < 32)
            return Result.Fail<DownloadItemBuilder>(Resources.InvalidResponse);

        var converterShort = ByteToValueConverterFactory.Default.Get<Int16>();
        var converterInt = ByteToValueConverterFactory.Default.Get<UInt32>();

        // Bytes 0 and 1 hold the first field's type id; byte 2 is not read.
        var statusTransferProtocolBytes = new byte[2];
        Buffer.BlockCopy(_response.Payload, 0, statusTransferProtocolBytes, 0, 2);
        var statusTransferProtocolStatus = (Int16)converterShort.Convert(statusTransferProtocolBytes);

        if (statusTransferProtocolStatus != (Int16)DataType.DataTransferProtocolStatus)
            return Result.Fail<DownloadItemBuilder>(Resources.InvalidResponse);

        // Byte 3 is the value of that first field and must be 2.
        if (_response.Payload[3] != 2)
            return Result.Fail<DownloadItemBuilder>(Resources.InvalidResponse);

        // Bytes 4 and 5 must name the status parameter; its return code sits at byte 7, after
        // another skipped byte.
        var idBytes = new byte[2];
        Buffer.BlockCopy(_response.Payload, 4, idBytes, 0, 2);
        var id = (Int16)converterShort.Convert(idBytes);

        if (id != (Int16)ParameterId.Status)
            return Result.Fail<DownloadItemBuilder>(Resources.InvalidResponse);

        var returnCode = _response.Payload[7];
        // Only Success falls through to the remaining fields; any code not listed fails with its
        // number formatted into the message.
        switch (returnCode)
        {
            case (byte)ReturnCode.GeneralError:
                return Result.Fail<DownloadItemBuilder>(Resources.GeneralError);
            case (byte)ReturnCode.FileWasNotFound:
                return Result.Fail<DownloadItemBuilder>(Resources.FileWasNotFound);
            case (byte)ReturnCode.WrongDownloadPathWasSpecified:
                return Result.Fail<DownloadItemBuilder>(Resources.WrongDownloadPathWasSpecified);
            case (byte)ReturnCode.OneOrMoreIncorrectParametersWerePassed:
                return Result.Fail<DownloadItemBuilder>(Resources.OneOrMoreIncorrectParametersWerePassed);
            case (byte)ReturnCode.Success:
                break;
            default:
                return Result.Fail<DownloadItemBuilder>(
                    string.Format(Resources.UnexpectedReturnCodeWasReceivedCodeIDCommandID0x0029Fmt0, returnCode));
        }

        // Bytes 8 and 9 are the type id of the packet count field and must equal 4; byte 10 is
        // skipped.
        var expectedPacketsCountBytes = new byte[2];
        Buffer.BlockCopy(_response.Payload, 8, expectedPacketsCountBytes, 0, 2);
        var expectedPacketsCountStatus = (Int16)converterShort.Convert(expectedPacketsCountBytes);

        if (expectedPacketsCountStatus != 4)
            return Result.Fail<DownloadItemBuilder>(Resources.InvalidResponse);

        // The packet count is a 4-byte unsigned value at bytes 11 to 14.
        var expectedPacketsCountValueBytes = new byte[4];
        Buffer.BlockCopy(_response.Payload, 11, expectedPacketsCountValueBytes, 0, 4);
        var expectedPacketsCount = (UInt32)converterInt.Convert(expectedPacketsCountValueBytes);

        // File size field: type id at bytes 15 and 16, byte 17 skipped, value at bytes 18 and 19.
        var fileSizeBytes = new byte[2];
        Buffer.BlockCopy(_response.Payload, 15, fileSizeBytes, 0, 2);
        var fileSizeStatus = (Int16)converterShort.Convert(fileSizeBytes);

        if (fileSizeStatus != (Int16)DataType.DownloadFileSize)
            return Result.Fail<DownloadItemBuilder>(Resources.InvalidResponse);

        // Kept raw here and converted only in the final constructor call.
        var fileSizeValueBytes = new byte[2];
        Buffer.BlockCopy(_response.Payload, 18, fileSizeValueBytes, 0, 2);

        // Checksum field: type id at bytes 20 and 21, value at bytes 23 and 24. The value bytes go
        // to the builder unconverted, and the builder reads them big-endian.
        var crcBytes = new byte[2];
        Buffer.BlockCopy(_response.Payload, 20, crcBytes, 0, 2);
        var crcStatus = (Int16)converterShort.Convert(crcBytes);

        if (crcStatus != (Int16)DataType.DownloadCRC16)
            return Result.Fail<DownloadItemBuilder>(Resources.InvalidResponse);

        var crcValueBytes = new byte[2];
        Buffer.BlockCopy(_response.Payload, 23, crcValueBytes, 0, 2);

        // Protocol id field: type id at bytes 25 and 26, 4-byte value at bytes 28 to 31.
        var protocolIdBytes = new byte[2];
        Buffer.BlockCopy(_response.Payload, 25, protocolIdBytes, 0, 2);
        var protocolIdStatus = (Int16)converterShort.Convert(protocolIdBytes);

        if (protocolIdStatus != (Int16)DataType.DataTransferProtocolId)
            return Result.Fail<DownloadItemBuilder>(Resources.InvalidResponse);

        var protocolIdValueBytes = new byte[4];
        Buffer.BlockCopy(_response.Payload, 28, protocolIdValueBytes, 0, 4);
        var protocolId = (UInt32)converterInt.Convert(protocolIdValueBytes);

        // The file size passes through Int16 and then UInt16, so a raw value the signed converter
        // yields as -1 arrives as 65535; sizes span 0 to 65535.
        return Result.Ok(new DownloadItemBuilder(expectedPacketsCount, (UInt16)(Int16)converterShort.Convert(fileSizeValueBytes), crcValueBytes));
    }
}
