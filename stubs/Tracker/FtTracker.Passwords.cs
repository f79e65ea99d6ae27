// Stands in for an FT tracker's configuration keys as the command page sets and removes them: a
// key is set, or removed when it is given empty, while the connection is let in.
using Jalterex.Tms.ProtoMessages;

namespace Tracker;

public partial class TrackerState
{
    /// <summary>
    /// Sets the key (an empty one removes it) while the connection is let in, which it stays.
    /// </summary>
    public bool SetKey(CfgSecKey keyNo, string key)
    {
        if (!LetIn || keyNo is not (CfgSecKey.Primary or CfgSecKey.Recovery))
            return false;
        if (key.Length == 0)
            Keys.Remove(keyNo);
        else
            Keys[keyNo] = key;
        Authorized = true;
        return true;
    }
}

public partial class FtTracker
{
    [Answers(RootRequest.RequestOneofCase.CfgsecSetKey)]
    private IEnumerable<RootResponse> SetKey(RootRequest request) =>
        [State.SetKey(request.CfgsecSetKey.KeyNo, request.CfgsecSetKey.Key) ? Ack : Nack];
}
