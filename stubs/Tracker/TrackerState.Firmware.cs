// Stands in for a tracker's side of a firmware update, as both families share it: the update
// query ("device id,version[,spec id]") is refused for an image of another device id than the
// tracker's own (008's DeviceId; -1 names none), and the image taken after it runs, on restart, as
// the version the query named.
using System.Globalization;

namespace Tracker;

public partial class TrackerState
{
    /// <summary>
    /// The bytes of the image the last flash wrote.
    /// </summary>
    public List<byte> FlashedImage { get; } = new();

    /// <summary>
    /// The version the last update query that was taken named; the next image runs as it.
    /// </summary>
    public Version QueriedFirmware { get; private set; }

    /// <summary>
    /// The answer code of "&lt;UPDQUERY&gt;": 0 taken, -5 another device's image, -6 a version that
    /// is none.
    /// </summary>
    public int UpdateQuery(string arguments, int deviceId)
    {
        var fields = arguments.Split(',');
        if (!int.TryParse(fields[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out var imageDeviceId) || imageDeviceId != deviceId && imageDeviceId != -1)
            return -5;
        if (fields.Length < 2 || !Version.TryParse(fields[1], out var version))
            return -6;
        QueriedFirmware = version;
        return 0;
    }

    /// <summary>
    /// The tracker restarts with the image written: it runs the version queried, and the
    /// connection of the program is gone.
    /// </summary>
    public void Restart(IEnumerable<byte> image)
    {
        FlashedImage.Clear();
        FlashedImage.AddRange(image);
        if (QueriedFirmware != null)
            Info[0] = QueriedFirmware.ToString();
        QueriedFirmware = null;
        Disconnect();
    }
}
