// Stands in for one tracker on a serial port: it opens the path given (one end of a socat
// pseudo-terminal pair; the program opens the other) and answers what comes in from the state of
// an FMB or FT tracker, until it is stopped.
//   dotnet run --project stubs/Tracker -- --family FMB|FT --port <path> [--info row=value]... [--param id=value]...
//     [--bt address=name,pin]... [--lls statusid=level,level...]... [--lls-seconds seconds]
//     [--password keyword] [--unlock-code code] [--attempts n] [--status id=type:hex]... [--file path=text]...
// With --debug-port <path> it plays the tracker's debug port as well, on a pseudo-terminal it links there.
using System.Globalization;
using Tracker;

string family = "FMB", port = null;
string debugPort = null;
var info = new List<string>();
var parameters = new List<string>();
var bluetooth = new List<string>();
var lls = new List<string>();
var llsSeconds = 10;
var more = new List<(string, string)>();
for (var i = 0; i + 1 < args.Length; i += 2)
{
    switch (args[i])
    {
        case "--family": family = args[i + 1].ToUpperInvariant(); break;
        case "--port": port = args[i + 1]; break;
        case "--info": info.Add(args[i + 1]); break;
        case "--param": parameters.Add(args[i + 1]); break;
        case "--bt": bluetooth.Add(args[i + 1]); break;
        case "--lls": lls.Add(args[i + 1]); break;
        case "--lls-seconds": llsSeconds = int.Parse(args[i + 1], CultureInfo.InvariantCulture); break;
        case "--password" or "--unlock-code" or "--attempts" or "--status" or "--file": more.Add((args[i], args[i + 1])); break;
        case "--debug-port": debugPort = args[i + 1]; break;
        default: Console.Error.WriteLine($"Unknown option {args[i]}"); return 2;
    }
}

if (port == null || family is not ("FMB" or "FT"))
{
    Console.Error.WriteLine("Usage: Tracker --family FMB|FT --port <path> [--info row=value]... [--param id=value]...");
    return 2;
}

var state = family == "FT" ? FtTracker.StartingState() : FmbTracker.StartingState();
foreach (var (key, value) in info.Select(Split))
    state.Info[int.Parse(key, CultureInfo.InvariantCulture)] = value;
foreach (var (key, value) in parameters.Select(Split))
    state.Parameters[ulong.Parse(key, CultureInfo.InvariantCulture)] = value;
foreach (var (key, value) in bluetooth.Select(Split))
    state.DevicesInRange[key] = (value.Split(',')[0], value.Split(',').ElementAtOrDefault(1) ?? "");
foreach (var (key, value) in lls.Select(Split))
    state.LlsLevels[ushort.Parse(key, CultureInfo.InvariantCulture)] = value.Split(',').Select(level => ushort.Parse(level, CultureInfo.InvariantCulture)).ToArray();
state.LlsSeconds = llsSeconds;
foreach (var (option, value) in more)
    state.Take(option, value);
TrackerBase tracker = family == "FT" ? new FtTracker(state) : new FmbTracker(state);
tracker.Log = line => Console.WriteLine($"   {line}");
if (debugPort != null)
    DebugPort.Start(debugPort, state, tracker.Log);

using var stream = new FileStream(port, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1);
Console.WriteLine($"{family} tracker {state[2]} (IMEI {state[3]}, firmware {state[0]}) on {port}");
var buffer = new byte[65536];
int read;
while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
{
    Console.WriteLine($"<- {Printable(buffer[..read])}");
    state.ReadLlsSensors();
    var answer = tracker.Receive(buffer[..read]);
    if (answer.Length > 0)
    {
        Console.WriteLine($"-> {Printable(answer)}");
        stream.Write(answer);
        stream.Flush();
    }
}
return 0;

static string Printable(byte[] bytes) =>
    string.Concat(bytes.Take(200).Select(b => b is >= 0x20 and < 0x7F ? ((char)b).ToString() : $"\\x{b:X2}")) + (bytes.Length > 200 ? $"... ({bytes.Length} bytes)" : "");

static (string, string) Split(string pair)
{
    var parts = pair.Split('=', 2);
    return (parts[0], parts.Length > 1 ? parts[1] : "");
}
