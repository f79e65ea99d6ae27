/*
 * Declares the security command set: reading keyword status, entering, setting, changing, removing
 * and checking keywords, fetching an unlock code, unlocking the device, and SIM PIN and SIM lock
 * operations. Every call is asynchronous, takes a cancellation token and reports its outcome
 * through Result. Most keyword calls return a KeywordInfo, so callers get the keyword state back
 * in the same call.
 */
using Configurator.Shared.Communication;
using Configurator.Shared.Configuration;
using Configurator.Shared.Conventions;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.Interfaces.CommandExecutors
{
    public interface ISecurityCommands
    {
        Task<Result<KeywordInfo>> GetKeywordStatus(CancellationToken cancellationToken);
        /// <summary>
        /// Unlike the parameterless overload above, this one names a port explicitly and carries a
        /// flag to disable logging.
        /// </summary>
        Task<Result<KeywordInfo>> GetKeywordStatus(string port, bool disableLog, CancellationToken cancellationToken);
        Task<Result<KeywordInfo>> EnterKeyword(string keyword, CancellationToken cancellationToken);
        Task<Result<string>> OnGetUnlockCode(string port, bool disableLog, CancellationToken cancellationToken);
        Task<Result<KeywordInfo>> UnlockDevice(string code, CancellationToken token);
        /// <summary>
        /// The old and new keyword are passed together, and keyNo selects which
        /// ConfigurationKeyType the change applies to.
        /// </summary>
        Task<Result<KeywordInfo>> ChangeKeyword(string changeOldKeyword, string changeNewKeyword,
            ConfigurationKeyType keyNo, CancellationToken cancellationToken);

        Task<Result<KeywordInfo>> RemoveKeyword(ConfigurationKeyType keyNo, CancellationToken cancellationToken);

        /// <summary>
        /// The new keyword and its repeat arrive as two separate strings, and both reach the
        /// implementation.
        /// </summary>
        Task<Result<KeywordInfo>> SetKeyword(string setKeywordText, string setKeywordTextRepeat,
            ConfigurationKeyType keyNo, CancellationToken cancellationToken);

        /// <summary>
        /// A single method covers every SIM PIN operation: operationCode picks the action for the
        /// SIM given by simId, and currentPin and newPin are supplied for each code.
        /// </summary>
        Task<Result<SimOperationInfo>> OnSimPinOperationAsyncCommand(int simId,
            SimPinOperationCode operationCode,
            string currentPin, string newPin, CancellationToken cancellationToken);

        Task<Result> UnlockSimCardCommand(string lockCode, CancellationToken cancellation);

        Task<Result> CheckKeyword(ConfigurationKeyType keyNo, string keyword, CancellationToken cancellationToken);
    }
}
