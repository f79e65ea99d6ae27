using System.Buffers.Binary;
using System.Text;
using Configurator.Firmware.Update.Enums;
using Configurator.Firmware.Update.Events;
using Configurator.Firmware.Update.Operations;
using Configurator.Firmware.Update.Reader;
using Configurator.Shared.Firmware.FirmwareUpdate;
using Jalterex.Firmware;
using Xunit;

namespace Configurator.Tests.ConfiguratorFirmwareUpdate;

public class FlashOperationTests
{
    /// <summary>
    /// 2500 bytes make two full 1024-byte blocks and 452 bytes in a third.
    /// </summary>
    private readonly byte[] _image = Enumerable.Range(0, 2500).Select(i => (byte)i).ToArray();
    private readonly List<byte> _received = new();
    private int _size = -1;
    private bool _endOfTransmission;

    /// <summary>
    /// The tracker: it names itself, enters boot mode, then takes YMODEM blocks; the block
    /// numbered refuse gets a NAK.
    /// </summary>
    private byte[] Tracker(byte[] request, int refuse)
    {
        var text = Encoding.ASCII.GetString(request);
        string answer;
        if (text is ".tst_device_info\r\n" or ".imei\r\n" or ".boot\r\n")
        {
            answer = text == ".boot\r\n" ? "C" : text == ".imei\r\n" ? "IMEI:352093081234567\r" : "tst:fm_device_inf:03.27.07\r\n";
        }
        else if (request[0] == 0x02)
        {
            // 0x15 is NAK and 0x06 is ACK, and a refused block adds nothing to what was received.
            answer = request[1] == refuse ? "\x15" : "\x6";
            // The range drops STX, the block number and its complement, and the two CRC bytes.
            _received.AddRange(request[1] == refuse ? [] : request[3..^2]);
        }
        else
        {
            // The header names file and size; the empty last block and end of transmission close.
            _endOfTransmission |= text == "\x4";
            // In an SOH header the file name and the size follow as NUL-separated text. The
            // closing block's data starts with 0, so the size is left as it was.
            _size = request[0] == 0x01 && request[3] != 0 ? int.Parse(text[3..].Split('\0')[1]) : _size;
            answer = text == "\x4" || request[3] != 0 ? "\u0006C" : "\x6";
        }
        return Encoding.ASCII.GetBytes(answer);
    }

    private async Task<FirmwareUpdateResultType> FlashAsync(int refuse, CancellationToken ct)
    {
        var path = Path.GetTempFileName();
        var frame = new byte[6];
        // Frame layout: a 2-byte frame type and a 4-byte length, both little-endian, then the
        // image.
        BinaryPrimitives.WriteUInt16LittleEndian(frame, FrameContainer.ImageFrame);
        BinaryPrimitives.WriteInt32LittleEndian(frame.AsSpan(2), _image.Length);
        File.WriteAllBytes(path, [.. frame, .. _image]);
        // The IMEI and version must match what Tracker answers.
        var container = FirmwareContainerUnpacker.GetFirmwareFrameContainer(new FirmwareConfiguration(path, "352093081234567", new Version(3, 27, 7), false, false));
        File.Delete(path);
        var flash = new FlashOperation(path, container, new FlashOperationEvents(), FlashType.ModemFirmware);

        return await flash.TryExecute(new LoopbackLink(r => Tracker(r, refuse)), null, -1, ct);
    }

    [Fact]
    public async Task A_firmware_file_goes_over_in_blocks_and_the_device_is_found_again_after_restart()
    {
        Assert.Equal(FirmwareUpdateResultType.Ok, await FlashAsync(refuse: -1, CancellationToken.None));
        Assert.Equal(_image.Length, _size);
        // The last block may carry padding past the file's end, so only _size bytes are compared.
        Assert.Equal(_image, _received.Take(_size));
        Assert.True(_endOfTransmission);
    }

    [Fact]
    public async Task A_refused_block_gets_no_ack_so_the_update_ends_in_a_transmission_error()
    {
        // The token bounds how long the run can go on once block 2 keeps being refused.
        using var cts = new CancellationTokenSource(2000);

        Assert.Equal(FirmwareUpdateResultType.FailedToTransmitFirmwareImage, await FlashAsync(refuse: 2, cts.Token));
        // The header is block 0, so refusing block 2 leaves only block 1, 1024 bytes.
        Assert.Equal(1024, _received.Count);
        Assert.False(_endOfTransmission);
    }
}
