// Stands in for an FT tracker's text commands, as the terminal sends them on the TMS text
// channel: "getver" answers the firmware, hardware and IMEI, "getparam <id>" a parameter's current
// value; any other command is answered as unknown.
using System.Globalization;
using System.Text;
using Communication.Base.Protocol;

namespace Tracker;

public partial class FtTracker
{
    [Answers(TMSChannel.Text)]
    private byte[] TextCommand(byte[] payload)
    {
        var text = Encoding.ASCII.GetString(payload).Trim();
        var command = text.Split(' ', 2, StringSplitOptions.TrimEntries);
        var answer = command[0] switch
        {
            "getver" => $"Ver:{State[0]} Hw:{State[2]} IMEI:{State[3]}",
            "getparam" when ulong.TryParse(command.ElementAtOrDefault(1), NumberStyles.None, CultureInfo.InvariantCulture, out var id) && State.Parameters.ContainsKey(id)
                => $"Param ID:{id} Value:{State.CurrentParameters.First(p => p.Key == id).Value}",
            _ => $"Unknown command: {text}",
        };
        Log?.Invoke($"text {text} -> {answer}");
        return TmsTransportProtocolHandler.CreateTmsPacket((byte)TMSChannel.Text, 0, TmsBits.NoBit, Encoding.ASCII.GetBytes(answer));
    }
}
