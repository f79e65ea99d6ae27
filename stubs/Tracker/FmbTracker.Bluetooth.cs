// Stands in for an FMB tracker's Bluetooth radio: the ":cfg_btcmd:group,command[,value]\r"
// commands of 015 and their "<BTCMDRES>group,command,state[,address,name]...\r" replies. A scan
// finds the devices in range (given with --bt), a pairing that is answered with the device's PIN
// puts it on the paired list.
namespace Tracker;

public partial class TrackerState
{
    /// <summary>
    /// The Bluetooth devices in range by address: their name and the PIN they pair with.
    /// </summary>
    public Dictionary<string, (string Name, string Pin)> DevicesInRange { get; } = new();

    public Dictionary<string, string> FoundDevices { get; } = new();

    public Dictionary<string, string> PairedDevices { get; } = new();

    public bool Scanning { get; set; }

    /// <summary>
    /// How long the tracker stays discoverable, as the program last set it.
    /// </summary>
    public string Discoverable { get; set; } = "0";

    /// <summary>
    /// The device being paired and the pairing state the tracker reports: 0 pairing, 1 waiting for
    /// the PIN, 2 paired, 3 aborted.
    /// </summary>
    public (string Address, int State) Pairing { get; set; }
}

public partial class FmbTracker
{
    [Answers(":cfg_btcmd")]
    private string BluetoothCommand(string arguments)
    {
        var fields = arguments.Split(',', 3);
        var value = fields.Length > 2 ? fields[2] : "";
        var answer = (fields[0], fields[1]) switch
        {
            ("0", "0") => Done(() => State.Scanning = false),
            ("0", "1") => Done(StartScan),
            ("0", "2") => State.Scanning ? "1" : "0",
            ("0", "3") => Done(() => State.Discoverable = value),
            ("1", "0") => DeviceList(State.FoundDevices),
            ("1", "1") => DeviceList(State.PairedDevices),
            ("1", "2") => Done(State.PairedDevices.Clear),
            ("2", "0") => $"{State.Pairing.State}",
            ("2", "1") => StartPairing(value),
            ("2", "2") => EnterPin(value),
            _ => "0",
        };
        return $"<BTCMDRES>{fields[0]},{fields[1]},{answer}\r";
    }

    private static string Done(Action action)
    {
        action();
        return "1";
    }

    private void StartScan()
    {
        State.FoundDevices.Clear();
        foreach (var (address, device) in State.DevicesInRange)
            State.FoundDevices[address] = device.Name;
        State.Scanning = true;
    }

    private static string DeviceList(Dictionary<string, string> devices) =>
        string.Join(",", devices.Select(device => $"{device.Key},{device.Value}").Prepend("1"));

    private string StartPairing(string address)
    {
        var inRange = State.DevicesInRange.ContainsKey(address);
        State.Pairing = (address, inRange ? 1 : 3);
        return inRange ? "1" : "0";
    }

    /// <summary>
    /// The device's own PIN pairs it; any other aborts the pairing.
    /// </summary>
    private string EnterPin(string pin)
    {
        var (address, state) = State.Pairing;
        if (state != 1 || !State.DevicesInRange.TryGetValue(address, out var device))
            return "0";
        var paired = device.Pin == pin;
        if (paired)
            State.PairedDevices[address] = device.Name;
        State.Pairing = (address, paired ? 2 : 3);
        return paired ? "1" : "0";
    }
}
