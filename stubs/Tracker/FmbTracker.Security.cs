// Stands in for an FMB tracker's keyword, lock and upkeep commands: the keyword status and entry,
// the unlock code and unlock (each answered "<KEYWORD>success,secured,authorized,locked,attempts
// left"), a restart, a return to the factory settings, and the SD card's format.
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;
using Jalterex.Tms.ProtoMessages;

namespace Tracker;

public partial class FmbTracker
{
    private string Keyword(bool success) =>
        $"<KEYWORD>{Flag(success)},{Flag(State.ActiveKey != CfgSecKey.NoKey)},{Flag(State.LetIn)},{Flag(State.Locked)},{State.AttemptsLeft}\r";

    private static string Flag(bool value) => value ? "1" : "0";

    [Answers(":cfg_keyword_status")]
    private string KeywordStatus(string arguments) => Keyword(true);

    [Answers(":cfg_keyword_enter")]
    private string EnterKeyword(string arguments) => Keyword(State.TryKeyword(arguments));

    [Answers(":cfg_unlckcode")]
    private string UnlockCode(string arguments) => $"<UNLCKCODE>:{(State.Locked ? State.UnlockCode : "")}\r";

    [Answers(":cfg_unlock")]
    private string Unlock(string arguments) => Keyword(State.TryUnlock(arguments));

    /// <summary>
    /// The tracker restarts without an answer.
    /// </summary>
    [Answers(":cfg_reboot")]
    private string Reboot(string arguments)
    {
        State.Restart();
        return "";
    }

    [Answers(":cfg_default")]
    private string Default(string arguments)
    {
        State.ResetParameters(StartingState());
        return "<DEFAULT_CFG_END>\r";
    }

    [Answers(CommandId.FormatSdCard)]
    private IEnumerable<(ResponseId, byte[])> FormatSdCard(byte[] payload)
    {
        foreach (var path in State.Files.Keys.Where(path => path.StartsWith(TrackerState.SdCardFolder, StringComparison.Ordinal)).ToList())
            State.Files.Remove(path);
        return [(ResponseId.FormatSdCard, [0])];
    }
}
