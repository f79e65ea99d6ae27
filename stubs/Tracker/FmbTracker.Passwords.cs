// Stands in for an FMB tracker's configuration keyword as the command page sets, changes and
// removes it (the FT primary key of the same state), each answered with the keyword status.
using Jalterex.Tms.ProtoMessages;

namespace Tracker;

public partial class FmbTracker
{
    /// <summary>
    /// The keyword given twice is set while the connection is let in.
    /// </summary>
    [Answers(":cfg_keyword_set")]
    private string SetKeyword(string arguments)
    {
        var keywords = arguments.Split(',');
        return Keyword(keywords.Length == 2 && keywords[0].Length > 0 && keywords[0] == keywords[1] && State.SetKey(CfgSecKey.Primary, keywords[0]));
    }

    /// <summary>
    /// "old,new": the old keyword must be the one set.
    /// </summary>
    [Answers(":cfg_keyword_change")]
    private string ChangeKeyword(string arguments)
    {
        var keywords = arguments.Split(',');
        return Keyword(keywords.Length == 2 && keywords[1].Length > 0 && keywords[0] == State.Keys.GetValueOrDefault(CfgSecKey.Primary, "")
            && State.SetKey(CfgSecKey.Primary, keywords[1]));
    }

    [Answers(":cfg_keyword_remove")]
    private string RemoveKeyword(string arguments) => Keyword(State.SetKey(CfgSecKey.Primary, ""));
}
