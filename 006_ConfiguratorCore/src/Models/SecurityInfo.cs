/*
 * Derives a device's password and unlock requirements from a KeywordInfo once, in the constructor;
 * assigning KeywordInfo later does not recompute the flags.
 */
using Configurator.Shared.Communication;

namespace Configurator.Core.Models;

public class SecurityInfo
{
    public SecurityInfo(KeywordInfo keywordInfo)
    {
        // A password is asked for only while retries remain: RetryLeft 0 leaves this false even
        // when the keyword is secured and not authorized.
        var requiresPassword = !keywordInfo.IsAuthorized && keywordInfo.IsSecured && keywordInfo.RetryLeft > 0;
        var requiresUnlock = keywordInfo.IsLocked;
        var passwordAttemptsLeft = keywordInfo.RetryLeft;

        RequiresPassword = requiresPassword;
        RequiresUnlock = requiresUnlock;
        PasswordAttemptsLeft = passwordAttemptsLeft;
        KeywordInfo = keywordInfo;
    }

    public bool RequiresPassword { get; set; }

    public bool RequiresUnlock { get; set; }

    public int PasswordAttemptsLeft { get; set; }

    public string UnlockCode { get; set; }

    public KeywordInfo KeywordInfo { get; set; }
}
