using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;
using Configurator.Shared.Helpers.Enums;
using Xunit;

namespace Configurator.Tests.ConfiguratorShared;

public class AdvancedResponseParsersTests
{
    /// <summary>
    /// The fourth argument marks the reply valid; the ICCID test passes false there and expects
    /// failure even for a known code.
    /// </summary>
    private static AdvancedResponse Reply(params byte[] payload) => new(default, payload, 0, true, payload);

    [Fact]
    public void Download_chunk_reads_its_big_endian_id_then_the_bytes()
    {
        // The first four bytes are the chunk id, big-endian: 0,0,1,2 gives 0x0102 = 258. The bytes
        // after them are the chunk.
        var chunk = new FileDownloadChunkParser(Reply(0, 0, 1, 2, 0xAA, 0xBB)).GetValue().Value;

        Assert.Equal(258u, chunk.Id);
        Assert.Equal([0xAA, 0xBB], chunk.ChunckBytes);
        // Three bytes cannot hold the four-byte id, so the parse fails.
        Assert.True(new FileDownloadChunkParser(Reply(0, 0, 1)).GetValue().IsFailure);
    }

    [Fact]
    public void Iccid_binding_accepts_one_known_code_byte()
    {
        // Only a single byte naming a known code is accepted; 9 or a second byte fails.
        Assert.Equal(IccidBindReturnCode.Failed, IccidBindResponseParser.GetValue(Reply(1)).Value);
        Assert.True(IccidBindResponseParser.GetValue(Reply(9)).IsFailure);
        Assert.True(IccidBindResponseParser.GetValue(Reply(0, 0)).IsFailure);
        Assert.True(IccidBindResponseParser.GetValue(new AdvancedResponse(default, [0], 0, false, [0])).IsFailure);
    }

    [Fact]
    public void Program_number_reads_scan_states_and_drops_empty_slots()
    {
        // An empty payload means the CAN bus is not connected, and a lone 1 means a scan is
        // running.
        Assert.Equal(ProgramNumberState.CanBusNotConnected, ProgramNumberResponseParser.GetValue(Reply()).Value.State);
        Assert.Equal(ProgramNumberState.AutoScanInProgress, ProgramNumberResponseParser.GetValue(Reply(1)).Value.State);
        // 0xFFFF on its own is a timeout.
        Assert.Equal(ProgramNumberState.Timeout, ProgramNumberResponseParser.GetValue(Reply(0xFF, 0xFF)).Value.State);

        // In a full reply each 0xFFFF slot is skipped: 0x0102, 0xFFFF, 0x0003 yields two numbers.
        var complete = ProgramNumberResponseParser.GetValue(Reply(0x01, 0x02, 0xFF, 0xFF, 0x00, 0x03)).Value;
        Assert.Equal(ProgramNumberState.Complete, complete.State);
        Assert.Equal([0x0102, 0x0003], complete.Numbers);
    }
}
