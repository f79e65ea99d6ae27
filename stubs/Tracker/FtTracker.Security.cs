// Stands in for an FT tracker's configuration keys: which key is active, and whether a keyword
// given for a key holds.
using Jalterex.Tms.ProtoMessages;

namespace Tracker;

public partial class TrackerState
{
    /// <summary>
    /// The FT tracker's keys that are set, by key number.
    /// </summary>
    public Dictionary<CfgSecKey, string> Keys { get; } = new();
}

public partial class FtTracker
{
    [Answers(RootRequest.RequestOneofCase.CfgsecGetActiveKey)]
    private IEnumerable<RootResponse> ActiveKey(RootRequest request) =>
        [new RootResponse { CfgsecActiveKey = new CfgSecActiveKeyResponse { KeyNo = State.ActiveKey, AttemptsLeft = (uint)State.AttemptsLeft } }];

    /// <summary>
    /// A keyword holds for a key that is not set, or that is set to it.
    /// </summary>
    [Answers(RootRequest.RequestOneofCase.CfgsecCheckKey)]
    private IEnumerable<RootResponse> CheckKey(RootRequest request) =>
        [State.Keys.TryGetValue(request.CfgsecCheckKey.KeyNo, out var key) && key != request.CfgsecCheckKey.Key
            ? new RootResponse { Nack = new NACKResponse { Category = (int)NACKResponse.Types.ErrorCategory.EcatGeneric } }
            : Ack];
}
