// Stands in for an FT tracker's letting in and upkeep: whether the connection is let in, a key
// given for the active key (the unlock code while the tracker is locked), the unlock code the
// locked tracker tells, and a return to the factory settings.
using Jalterex.Tms.ProtoMessages;

namespace Tracker;

public partial class FtTracker
{
    private static RootResponse Nack => new() { Nack = new NACKResponse { Category = (int)NACKResponse.Types.ErrorCategory.EcatGeneric } };

    [Answers(RootRequest.RequestOneofCase.CfgsecGetAuthStatus)]
    private IEnumerable<RootResponse> AuthStatus(RootRequest request) => [State.LetIn ? Ack : Nack];

    [Answers(RootRequest.RequestOneofCase.CfgsecAuthorise)]
    private IEnumerable<RootResponse> Authorise(RootRequest request) =>
        [(State.Locked ? State.TryUnlock(request.CfgsecAuthorise.Key) : State.TryKeyword(request.CfgsecAuthorise.Key)) ? Ack : Nack];

    [Answers(RootRequest.RequestOneofCase.CfgsecGetDmk)]
    private IEnumerable<RootResponse> UnlockCode(RootRequest request) =>
        [new RootResponse { CfgsecDmk = new CfgSecDmkResponse { Dmk = State.Locked ? State.UnlockCode ?? "" : "" } }];

    [Answers(RootRequest.RequestOneofCase.ResetParams)]
    private IEnumerable<RootResponse> ResetParameters(RootRequest request)
    {
        State.ResetParameters(StartingState());
        return [Ack];
    }
}
