// Stands in for what an FMB tracker's command page changes: the SMS and data counters and the
// digital outputs, which its status reports, and the SIM PIN and the active SIM slot.
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Configurator.Base.Converters;
using Ids = Configurator.Shared.DeviceInternalStatuses.Constants.DeviceInternalStatusIds;

namespace Tracker;

public partial class FmbTracker
{
    /// <summary>
    /// Two digital outputs, both off (the count of outputs, then a digit each).
    /// </summary>
    private static void AddCommandValues(TrackerState state) => state.StatusValues[(ushort)Ids.Dout] = (TextType, "200"u8.ToArray());

    [Answers(CommandId.SMS_SENT)]
    private IEnumerable<(ResponseId, byte[])> ResetSentSms(byte[] payload) => Reset(Ids.SentSms, ResponseId.SMS_SENT);

    [Answers(CommandId.SMS_RECEIVED)]
    private IEnumerable<(ResponseId, byte[])> ResetReceivedSms(byte[] payload) => Reset(Ids.ReceivedSms, ResponseId.SMS_RECEIVED);

    [Answers(CommandId.TCP_SENT)]
    private IEnumerable<(ResponseId, byte[])> ResetSentData(byte[] payload) => Reset(Ids.SentData, ResponseId.TCP_SENT);

    [Answers(CommandId.TCP_RECEIVED)]
    private IEnumerable<(ResponseId, byte[])> ResetReceivedData(byte[] payload) => Reset(Ids.ReceivedData, ResponseId.TCP_RECEIVED);

    private IEnumerable<(ResponseId, byte[])> Reset(Ids counter, ResponseId reply)
    {
        State.StatusValues[(ushort)counter] = (UIntType, new byte[4]);
        return [(reply, [])];
    }

    /// <summary>
    /// The payload is the output's number and its new state (1 on); an output the tracker does not
    /// have is left as it is.
    /// </summary>
    [Answers(CommandId.SetDigitalOutput)]
    private IEnumerable<(ResponseId, byte[])> SetDigitalOutput(byte[] payload)
    {
        var outputs = State.StatusValues[(ushort)Ids.Dout].Value.ToArray();
        if (payload.Length == 2 && payload[0] < outputs[0] - '0')
            outputs[payload[0] + 1] = (byte)(payload[1] == 1 ? '1' : '0');
        State.StatusValues[(ushort)Ids.Dout] = (TextType, outputs);
        return [(ResponseId.SetDigitalOutput, [])];
    }

    /// <summary>
    /// "operation,current PIN,new PIN" for the active SIM, answered with the operation and its
    /// result code; switching the active SIM takes the other slot.
    /// </summary>
    [Answers(":cfg_simpin")]
    private string SimPin(string arguments)
    {
        var fields = arguments.Split(',');
        var result = fields.Length == 3 && int.TryParse(fields[0], out var operation)
            ? State.OperateSim(operation == (int)TrackerState.SimPinOperation.ToggleActive ? 1 - State.ActiveSim : State.ActiveSim,
                (TrackerState.SimPinOperation)operation, fields[1], fields[2])
            : TrackerState.SimPinResult.BadArguments;
        State.StatusValues[(ushort)Ids.SelectedSim] = (ByteType, [(byte)State.ActiveSim]);
        return $"<SIMPIN>{fields[0]},{(int)result}\r";
    }
}
