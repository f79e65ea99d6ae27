using Configurator.Base.Communication;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Base.Converters;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;
using Xunit;

namespace Configurator.Tests.ConfiguratorShared;

public class FileTransferAndStatusReplyTests
{
    /// <summary>
    /// Payload and raw bytes are the same, and the reply is marked valid.
    /// </summary>
    private static AdvancedResponse Reply(params byte[] payload) => new(default, payload, 0, true, payload);

    // A field: 2-byte id, the type byte (not read by these parsers) and the value.
    private static byte[] Field(short id, params byte[] value) => [.. EndianBitConverter.Big.GetBytes(id), 0, .. value];

    /// <summary>
    /// Every transfer ack opens with these two fields: the answer type, then the status code.
    /// </summary>
    private static byte[] Head(byte answerType, ReturnCode code) =>
        [.. Field((short)DataType.DataTransferProtocolStatus, answerType), .. Field((short)ParameterId.Status, (byte)code)];

    [Fact]
    public void File_info_treats_a_missing_record_as_empty_and_other_codes_as_errors()
    {
        // For answer type 4, RecordNotFound means an empty record rather than an error.
        Assert.True(new FileInfoParser(Reply(Head(4, ReturnCode.RecordNotFound))).GetValue().Value.IsEmpty);
        Assert.True(new FileInfoParser(Reply(Head(4, ReturnCode.FileAlreadyExists))).GetValue().IsFailure);
        // An ack of another answer type fails even with Success.
        Assert.True(new FileInfoParser(Reply(Head(1, ReturnCode.Success))).GetValue().IsFailure);

        // Field 7 holds the time stamp and field 12 the size, both big-endian: 0,0,1,0 is 256.
        byte[] found = [.. Head(4, ReturnCode.Success), .. Field(7, 0, 0, 0, 9), .. Field(12, 0, 0, 1, 0)];
        var info = new FileInfoParser(Reply(found)).GetValue().Value;
        Assert.Equal((9, 256), (info.TimeStamp, info.FileSize));
    }

    [Fact]
    public void Upload_ack_gives_the_frames_before_ack_only_after_success()
    {
        // Answer type 1, followed by the count of frames that may go before an ack is needed.
        byte[] ack = [.. Head(1, ReturnCode.Success), .. Field((short)DataType.WithoutAckFramesCount, 5)];

        Assert.Equal(5, new UploadParser(Reply(ack)).GetValue().Value);
        // The count is only returned when the status is Success.
        Assert.True(new UploadParser(Reply(Head(1, ReturnCode.ThereIsNotEnoughSpaceToUploadFile))).GetValue().IsFailure);
    }

    [Fact]
    public void Download_ack_needs_every_field_in_place_and_its_file_size_makes_the_download_whole()
    {
        byte[] file = [7, 8, 9];
        // The ack gives the chunk id, the expected size 3, the CRC16 of the file and the transfer
        // protocol id.
        byte[] ack =
        [
            .. Head(2, ReturnCode.Success), .. Field(4, 0, 0, 0, 1), .. Field((short)DataType.DownloadFileSize, 0, 3),
            .. Field((short)DataType.DownloadCRC16, EndianBitConverter.Big.GetBytes(Crc16.ComputeChecksum(file))), .. Field((short)DataType.DataTransferProtocolId, 0, 0, 0, 1)
        ];

        var download = new FileDownloadAckParser(Reply(ack)).GetValue().Value;
        // One 3-byte chunk matching the announced size and CRC makes the download whole.
        download.AddChunk(new DownloadChunk(1, file));
        Assert.True(((IDownloadItem)download).IsValid());
        // Each field takes 2 id bytes, 1 type byte and the value, so index 7 is the status value
        // of the second field.
        ack[7] = (byte)ReturnCode.FileWasNotFound;
        Assert.True(new FileDownloadAckParser(Reply(ack)).GetValue().IsFailure);
    }

    [Fact]
    public void Status_reply_reads_typed_entries_until_one_cannot_be_read()
    {
        // Entries are a 2-byte key, a type byte and a value sized by that type. The fourth entry's
        // type cannot be read, so reading stops there and three entries come back.
        byte[] payload = [0x03, 0x16, 0, 1, 0x03, 0x10, 7, 0, 0, 0, 0, 0, 0, 0, 9, 0, 2, 10, 0, 2, (byte)'o', (byte)'k', 0, 3, 99, 1];

        var values = StatusDataResponse.GetValues(Reply(payload), false);

        Assert.Equal([0x316u, 0x310u, 2u], values.Select(v => v.Key));
        Assert.Equal((byte)1, values[0].Value.ConvertedValue);
        Assert.Equal(9UL, values[1].Value.ConvertedValue);
        Assert.Equal("ok", values[2].Value.ConvertedValue);
        // An empty payload gives no single value.
        Assert.Null(StatusDataResponse.GetSingleParameterValue(Reply(), false));
    }

    [Fact]
    public void Reply_frame_is_checked_against_expected_ids_and_its_crc()
    {
        // Protocol id, request id, response id, payload length, payload; the CRC skips the
        // protocol id and the length.
        byte[] ids = [0, 0, 0, 7, .. EndianBitConverter.Big.GetBytes((ushort)ResponseId.GetResponseCount)];
        // CRC over request id, response id and the one-byte payload 4.
        var crc = EndianBitConverter.Big.GetBytes(Crc16.ComputeChecksum([.. ids, 4]));
        // The payload length 0,1 is outside the CRC.
        var frame = new Response([0, 0, 0, 1, .. ids, 0, 1, 4, .. crc]);

        var reply = frame.ToAdvancedResponse(ResponseId.GetResponseCount).Value;
        Assert.True(reply.IsValid);
        // The payload byte is the count of replies to follow.
        Assert.Equal(4, reply.ToAdditionalResponsesCount(ResponseId.GetResponseCount).Value);
        // A frame whose response id is not the one expected fails.
        Assert.True(frame.ToAdvancedResponse(ResponseId.GetAccData).IsFailure);

        // With a bad CRC the frame still parses, but it is marked invalid.
        crc[0] ^= 0xFF;
        Assert.False(new Response([0, 0, 0, 1, .. ids, 0, 1, 4, .. crc]).ToAdvancedResponse(ResponseId.GetResponseCount).Value.IsValid);
    }
}
