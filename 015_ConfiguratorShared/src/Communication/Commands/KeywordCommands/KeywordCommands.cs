namespace Configurator.Shared.Communication.Commands.KeywordCommands;

// Each reply but the unlock code's is the keyword status KeywordResponse reads.

public sealed class SetKeywordCommand(string keyword, string keywordRepeat)
    : TextCommand($":cfg_keyword_set:{keyword},{keywordRepeat}\r");

public sealed class EnterKeywordCommand(string keyword) : TextCommand($":cfg_keyword_enter:{keyword}\r");

public sealed class ChangeKeywordCommand(string oldKeyword, string newKeyword)
    : TextCommand($":cfg_keyword_change:{oldKeyword},{newKeyword}\r");

public sealed class RemoveKeywordCommand() : TextCommand(":cfg_keyword_remove\r")
{
    public static readonly RemoveKeywordCommand Default = new();
}

public sealed class GetKeywordStatusCommand() : TextCommand(":cfg_keyword_status\r")
{
    public static readonly GetKeywordStatusCommand Default = new();
}

public sealed class UnlockCommand(string code) : TextCommand($":cfg_unlock:{code}\r");

/// <summary>
/// The reply is "&lt;UNLCKCODE&gt;" followed by the code.
/// </summary>
public sealed class GetKeywordUnlockCommand() : TextCommand(":cfg_unlckcode\r")
{
    public static readonly GetKeywordUnlockCommand Default = new();
}
