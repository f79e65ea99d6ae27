// Stands in for an FMB tracker's firmware update: it takes the update query, answers its version
// and IMEI, enters boot mode on ".boot" and takes the image as YMODEM blocks (the header block of
// file name and size, 1024-byte data blocks numbered on from 1, the end of transmission and the
// empty last header, after which it restarts with the image).
using System.Globalization;
using System.Text;

namespace Tracker;

public partial class FmbTracker
{
    /// <summary>
    /// 008's DeviceId.FMB, the device id of the images this tracker takes.
    /// </summary>
    private const int FirmwareDeviceId = 1;
    private const byte Nak = 0x15;
    private readonly List<byte> _receivedImage = new();
    private int _imageSize = -1;

    [Answers(":cfg_updquery")]
    private string UpdateQuery(string arguments) => $"<UPDQUERY>:{State.UpdateQuery(arguments, FirmwareDeviceId)}\r";

    [Answers(".tst_device_info")]
    private string DeviceInfo(string arguments) => $"tst:fm_device_inf:{State[0]}\r\n";

    [Answers(".imei")]
    private string Imei(string arguments) => $"IMEI:{State[3]}\r";

    [Answers(".boot")]
    private string Boot(string arguments) => "C";

    /// <summary>
    /// The header block naming a file and its size starts a flash and asks for the data ("C"); the
    /// empty one closes it, and the tracker restarts with the image if all of it came.
    /// </summary>
    [Answers(Soh)]
    private byte[] HeaderBlock(byte[] block)
    {
        if (block[1] != 0 || block[2] != 0xFF)
            return [Nak];
        if (block[3] != 0)
        {
            var header = Encoding.ASCII.GetString(block, 3, 128).Split('\0');
            _imageSize = header.Length > 1 && int.TryParse(header[1], NumberStyles.None, CultureInfo.InvariantCulture, out var size) ? size : -1;
            _receivedImage.Clear();
            return _imageSize < 0 ? [Nak] : [Ack, (byte)'C'];
        }
        if (_imageSize >= 0 && _receivedImage.Count >= _imageSize)
            State.Restart(_receivedImage.Take(_imageSize));
        _imageSize = -1;
        return [Ack];
    }

    /// <summary>
    /// A data block is taken only as the next in number, its number's complement beside it.
    /// </summary>
    [Answers(Stx)]
    private byte[] DataBlock(byte[] block)
    {
        if (_imageSize < 0 || block[1] != (byte)(_receivedImage.Count / 1024 + 1) || (byte)~block[1] != block[2])
            return [Nak];
        _receivedImage.AddRange(block[3..^2]);
        return [Ack];
    }

    [Answers(Eot)]
    private byte[] EndOfTransmission(byte[] message) => [Ack, (byte)'C'];
}
