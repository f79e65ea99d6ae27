// Stands in for what an FT tracker's command page changes: the PIN of each SIM card and the
// active SIM slot, answered with an ack or a NACK of the modem's error, and reported in the modem
// status group.
using Jalterex.Tms.ProtoMessages;
using static Jalterex.Tms.ProtoMessages.ModemSIMStatuses.Types;

namespace Tracker;

public partial class FtTracker
{
    [Answers(RootRequest.RequestOneofCase.SimPinEnter)]
    private IEnumerable<RootResponse> EnterSimPin(RootRequest request) =>
        SimAnswer(request.SimPinEnter.SimId, TrackerState.SimPinOperation.Enter, request.SimPinEnter.Pin, "");

    [Answers(RootRequest.RequestOneofCase.SimPinChange)]
    private IEnumerable<RootResponse> ChangeSimPin(RootRequest request) =>
        SimAnswer(request.SimPinChange.SimId, TrackerState.SimPinOperation.Change, request.SimPinChange.CurrentPin, request.SimPinChange.NewPin);

    [Answers(RootRequest.RequestOneofCase.SimPinEnable)]
    private IEnumerable<RootResponse> EnableSimPin(RootRequest request) => SimAnswer(request.SimPinEnable.SimId,
        request.SimPinEnable.Enable ? TrackerState.SimPinOperation.Enable : TrackerState.SimPinOperation.Disable, request.SimPinEnable.Pin, "");

    [Answers(RootRequest.RequestOneofCase.SimChangeActive)]
    private IEnumerable<RootResponse> ChangeActiveSim(RootRequest request) =>
        SimAnswer(request.SimChangeActive.SimId, TrackerState.SimPinOperation.ToggleActive, "", "");

    private IEnumerable<RootResponse> SimAnswer(uint slot, TrackerState.SimPinOperation operation, string pin, string newPin) =>
        State.OperateSim((int)slot, operation, pin, newPin) switch
        {
            TrackerState.SimPinResult.Done => [Ack],
            var result => [new RootResponse { Nack = new NACKResponse
            {
                Category = (int)NACKResponse.Types.ErrorCategory.EcatCme,
                ErrorCode = (int)(result == TrackerState.SimPinResult.WrongPin ? NACKResponse.Types.ECAT_CME_Error.IncorrectPassword : NACKResponse.Types.ECAT_CME_Error.IncorrectParameters),
            } }],
        };

    /// <summary>
    /// Each slot's card as the modem status group reports it.
    /// </summary>
    private ModemSIMStatuses SimStatuses() => new()
    {
        Statuses =
        {
            State.Sims.Select((sim, slot) => new ModemSIMStatus
            {
                SimSlot = (ModemSIMSlot)slot,
                Active = slot == State.ActiveSim,
                SimState = sim.PinAttemptsLeft == 0 ? ModemSIMState.SimNeedPuk : ModemSIMState.SimReady,
                PinAttemptsLeft = (uint)sim.PinAttemptsLeft,
                PinEnabled = sim.PinEnabled,
                SimImsi = slot == 0 ? 246021234567890UL : 0,
                SimIccid = slot == 0 ? "8937020000000000001" : "",
            }),
        },
    };
}
