// Stands in for an FMB tracker's firmware update: it takes the update query, answers its version
// and IMEI, enters boot mode on ".boot" and takes the image as YMODEM blocks (the header block of
// file name and size, 1024-byte data blocks, the empty last header and the end of transmission).
namespace Tracker;

public partial class TrackerState
{
    /// <summary>
    /// The bytes of the image the last flash wrote.
    /// </summary>
    public List<byte> FlashedImage { get; } = new();
}

public partial class FmbTracker
{
    [Answers(":cfg_updquery")]
    private string UpdateQuery(string arguments) => "<UPDQUERY>:0\r";

    [Answers(".tst_device_info")]
    private string DeviceInfo(string arguments) => $"tst:fm_device_inf:{State[0]}\r\n";

    [Answers(".imei")]
    private string Imei(string arguments) => $"IMEI:{State[3]}\r";

    [Answers(".boot")]
    private string Boot(string arguments) => "C";

    /// <summary>
    /// The header block naming a file starts a flash and asks for the data ("C"); the empty one
    /// closes it.
    /// </summary>
    [Answers(Soh)]
    private byte[] HeaderBlock(byte[] block)
    {
        if (block[3] == 0)
            return [Ack];
        State.FlashedImage.Clear();
        return [Ack, (byte)'C'];
    }

    [Answers(Stx)]
    private byte[] DataBlock(byte[] block)
    {
        State.FlashedImage.AddRange(block[3..^2]);
        return [Ack];
    }

    [Answers(Eot)]
    private byte[] EndOfTransmission(byte[] message) => [Ack, (byte)'C'];
}
