// Stands in for a tracker's memory: what it reports about itself, its settings and its status
// values. The answering classes read and change it; later answers add their own parts in their own
// files of this partial class.
using System.Globalization;

namespace Tracker;

public partial class TrackerState
{
    /// <summary>
    /// The numbered rows of the info reply (0 firmware, 1 configuration version, 2 hardware version,
    /// 3 IMEI, 5 and 6 the SIM states, ...), as DeviceInfo reads them.
    /// </summary>
    public SortedDictionary<int, string> Info { get; } = new();

    /// <summary>
    /// The stored settings, by parameter id.
    /// </summary>
    public SortedDictionary<ulong, string> Parameters { get; } = new();

    /// <summary>
    /// Values set on this connection and not yet stored; reads show them, a store keeps them and a
    /// disconnect drops them.
    /// </summary>
    public Dictionary<ulong, string> Pending { get; } = new();

    /// <summary>
    /// FMB status values by status id: the type code and the big-endian bytes of the value, as
    /// StatusData reads them.
    /// </summary>
    public SortedDictionary<ushort, (byte Type, byte[] Value)> StatusValues { get; } = new();

    public bool Connected { get; set; }

    /// <summary>
    /// A tracker with both SIM slots answering, configuration version 1.0.0 and the parameters
    /// given.
    /// </summary>
    public static TrackerState Of(string firmware, string hwVersion, string imei, params (ulong Id, string Value)[] parameters)
    {
        var state = new TrackerState();
        foreach (var (row, value) in new[] { (0, firmware), (1, "1.0.0"), (2, hwVersion), (3, imei), (5, "WORKING"), (6, "ABSENT") })
            state.Info[row] = value;
        foreach (var (id, value) in parameters)
            state.Parameters[id] = value;
        return state;
    }

    public string this[int infoRow] => Info.GetValueOrDefault(infoRow, "");

    public IEnumerable<KeyValuePair<ulong, string>> CurrentParameters =>
        Parameters.Select(p => KeyValuePair.Create(p.Key, Pending.GetValueOrDefault(p.Key, p.Value)));

    /// <summary>
    /// The tracker's own rule: it takes values only for the parameters it has, and a parameter that
    /// holds a whole number takes only a whole number. Null when the value is taken.
    /// </summary>
    public string Refuses(ulong id, string value)
    {
        if (!Parameters.TryGetValue(id, out var current))
            return "unknown parameter";
        var isNumber = long.TryParse(current, NumberStyles.Integer, CultureInfo.InvariantCulture, out _);
        return isNumber && !long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out _) ? "not a number" : null;
    }

    public bool Set(ulong id, string value)
    {
        if (Refuses(id, value) != null)
            return false;
        Pending[id] = value;
        return true;
    }

    public void Store()
    {
        foreach (var (id, value) in Pending)
            Parameters[id] = value;
        Pending.Clear();
    }

    public void Disconnect()
    {
        Pending.Clear();
        Connected = false;
        Authorized = false;
    }
}
