// Stands in for an FMB-family tracker: the ":cfg_…\r" text commands and "<TAG>…\r" replies of 015,
// the binary FMBX frames of 004 and 015 (protocol id, request id, command id, length, payload,
// CRC), and the YMODEM blocks of a firmware flash. Answers come from the tracker's state.
using System.Text;
using Configurator.Base.Communication;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Base.Converters;
using Configurator.Shared.Helpers.Enums;

namespace Tracker;

public partial class FmbTracker(TrackerState state) : TrackerBase(state)
{
    private const int FrameHeaderLength = 12;
    private const int CrcLength = 2;
    private const byte Soh = 0x01, Stx = 0x02, Eot = 0x04, Ack = 0x06;
    private static readonly byte[] ProtocolId = "FMBX"u8.ToArray();
    private static readonly ResponseId NoSuchReply = (ResponseId)0xFFFF;

    /// <summary>
    /// The FMB tracker the program finds when nothing else is said: an FMB001, the hardware of
    /// 017's plainest FMB configuration, with its two parameters.
    /// </summary>
    public static TrackerState StartingState()
    {
        var state = TrackerState.Of("3.28.1", "FMB001", "352093081234567", (100, "60"), (101, "internet"));
        state.StatusValues[(ushort)DeviceStatusParameterId.LvcanAdapterPresence] = (0, [0]);
        state.StatusValues[(ushort)DeviceStatusParameterId.TetraFeatureBits] = (7, new byte[8]);
        AddLiveData(state);
        AddCommandValues(state);
        return state;
    }

    protected override int MessageLength(List<byte> received)
    {
        if (received.Count >= ProtocolId.Length && received.Take(ProtocolId.Length).SequenceEqual(ProtocolId))
        {
            if (received.Count < FrameHeaderLength)
                return 0;
            var length = FrameHeaderLength + (received[10] << 8 | received[11]) + CrcLength;
            return received.Count >= length ? length : 0;
        }

        var block = received[0] switch { Soh => 3 + 128 + CrcLength, Stx => 3 + 1024 + CrcLength, Eot => 1, _ => -1 };
        if (block > 0)
            return received.Count >= block ? block : 0;
        return TextLength(received);
    }

    protected override byte[] Answer(byte[] message)
    {
        if (message.Length >= FrameHeaderLength && message.AsSpan(0, ProtocolId.Length).SequenceEqual(ProtocolId))
            return AnswerFrame(message);
        if (message[0] is Soh or Stx or Eot)
            return TryAnswer(message[0], message, out byte[] blockAnswer) ? blockAnswer : [];

        var (name, arguments) = SplitText(Encoding.ASCII.GetString(message));
        return TryAnswer(name, arguments, out string answer) ? Encoding.ASCII.GetBytes(answer ?? "") : [];
    }

    /// <summary>
    /// Every reply frame carries the request id of its command; a command the tracker has no answer
    /// for gets a reply of an id none expects, as one that has no such status.
    /// </summary>
    private byte[] AnswerFrame(byte[] frame)
    {
        var commandId = (CommandId)EndianBitConverter.Big.ToUInt16(frame, 8);
        var payload = frame[FrameHeaderLength..^CrcLength];
        if (!TryAnswer(commandId, payload, out IEnumerable<(ResponseId, byte[])> replies))
            replies = [(NoSuchReply, [])];
        replies = replies.ToList();
        Log?.Invoke($"{commandId} {Convert.ToHexString(payload)} -> {string.Join(" ", replies.Select(reply => $"{reply.Item1} {Convert.ToHexString(reply.Item2)}"))}");
        return replies.SelectMany(reply => Frame(frame.AsSpan(4, 4), reply.Item1, reply.Item2)).ToArray();
    }

    private static byte[] Frame(ReadOnlySpan<byte> requestId, ResponseId responseId, byte[] payload)
    {
        byte[] covered = [.. requestId, .. EndianBitConverter.Big.GetBytes((ushort)responseId), .. EndianBitConverter.Big.GetBytes((ushort)payload.Length), .. payload];
        return [.. ProtocolId, .. covered, .. EndianBitConverter.Big.GetBytes(Crc16.ComputeChecksum([.. covered[..6], .. payload]))];
    }

    /// <summary>
    /// Status values as status replies hold them: id, type code and value each.
    /// </summary>
    private byte[] StatusEntries(IEnumerable<ushort> ids) => ids
        .Where(State.StatusValues.ContainsKey)
        .SelectMany(id => (byte[])[.. EndianBitConverter.Big.GetBytes(id), State.StatusValues[id].Type, .. StatusValue(State.StatusValues[id])])
        .ToArray();

    private static byte[] StatusValue((byte Type, byte[] Value) status) =>
        status.Type is 10 or 11 ? [.. EndianBitConverter.Big.GetBytes((ushort)status.Value.Length), .. status.Value] : status.Value;

    /// <summary>
    /// A status read answers first with the count of replies that follow, then with them.
    /// </summary>
    private static IEnumerable<(ResponseId, byte[])> Counted(ResponseId id, params byte[][] replies) =>
        [(ResponseId.GetResponseCount, [(byte)replies.Length]), .. replies.Select(reply => (id, reply))];

    [Answers(CommandId.GetStatusInfo)]
    private IEnumerable<(ResponseId, byte[])> StatusInfo(byte[] payload) =>
        [(ResponseId.StatusInfoShort, StatusEntries([EndianBitConverter.Big.ToUInt16(payload, 0)]))];

    [Answers(CommandId.FMB_INTERNAL_STATUS_DATA)]
    private IEnumerable<(ResponseId, byte[])> InternalStatus(byte[] payload)
    {
        UpdateStatusValues(State);
        return Counted(ResponseId.FMB_INTERNAL_STATUS_DATA, StatusEntries(State.StatusValues.Keys));
    }

    /// <summary>
    /// Rows 7 and 9 are the active SIM's PIN tries left and whether it asks for its PIN, row 10
    /// whether there are records to read.
    /// </summary>
    [Answers(":cfg_info")]
    private string Info(string arguments)
    {
        var sim = State.Sims[State.ActiveSim];
        var rows = new SortedDictionary<int, string>(State.InfoRows) { [7] = $"{sim.PinAttemptsLeft}", [9] = Flag(sim.PinEnabled), [10] = Flag(State.Records.Count > 0) };
        return string.Concat(rows.Select(row => $"cfg_info:{row.Key}:{row.Value}\r"));
    }

    [Answers(":cfg_connect")]
    private string Connect(string arguments)
    {
        State.Connected = true;
        return "<CFG_CONNECT>\r";
    }

    [Answers(":cfg_disconnect")]
    private string Disconnect(string arguments)
    {
        State.Disconnect();
        return "";
    }

    [Answers(":cfg_read")]
    private string Read(string arguments) =>
        string.Join(";", State.CurrentParameters.Select(p => $"{p.Key}:{p.Value}")) + "\u0017\u001c\u0014\0\r";

    /// <summary>
    /// Answers the count of values taken; a value the tracker's rule refuses is not counted.
    /// </summary>
    [Answers(":cfg_setparam")]
    private string SetParameters(string arguments) =>
        $"<SETPARAM_RESULT>{arguments.Split(';').Select(entry => entry.Split(':', 2)).Count(pair => ulong.TryParse(pair[0], out var id) && pair.Length == 2 && State.Set(id, pair[1]))}\r";

    [Answers(":cfg_store")]
    private string Store(string arguments)
    {
        State.Store();
        return "<CFG_STORE>1\r";
    }
}
