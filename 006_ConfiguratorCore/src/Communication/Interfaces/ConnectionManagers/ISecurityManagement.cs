/*
 * Declares the security management calls. They have the same parameter shapes as
 * ISecurityCommands, with shorter names, for example GetUnlockCode and UnlockSimCard. The set
 * covers keyword status, entry, set, change, removal and check, the unlock code, device unlock,
 * SIM PIN operations and SIM unlock. Each call is asynchronous and returns Result, with
 * KeywordInfo for most keyword calls.
 */
using Configurator.Shared.Communication;
using Configurator.Shared.Configuration;
using Configurator.Shared.Conventions;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.Interfaces.ConnectionManagers
{
    public interface ISecurityManagement
    {
        /// <summary>
        /// operationCode selects the PIN action for simId, and the result is a SimOperationInfo.
        /// </summary>
        Task<Result<SimOperationInfo>> SimPinOperation(int simId, SimPinOperationCode operationCode, string currentPin, string newPin, CancellationToken cancellationToken);
        Task<Result<KeywordInfo>> SetKeyword(string keyword, string keywordRepeat, ConfigurationKeyType keyNo, CancellationToken cancellationToken);
        Task<Result<KeywordInfo>> EnterKeyword(string keyword, CancellationToken cancellationToken);
        Task<Result<KeywordInfo>> GetKeywordStatus(CancellationToken cancellationToken);
        /// <summary>
        /// Takes a target and a flag to disable logging, in place of the parameterless overload
        /// above.
        /// </summary>
        Task<Result<KeywordInfo>> GetKeywordStatus(string target, bool disableLog, CancellationToken cancellationToken);
        Task<Result<KeywordInfo>> RemoveKeyword(ConfigurationKeyType keyNo, CancellationToken cancellationToken);
        Task<Result<KeywordInfo>> ChangeKeyword(string oldKeyword, string newKeyword, ConfigurationKeyType keyNo, CancellationToken cancellationToken);
        /// <summary>
        /// Returns a plain Result with no payload, so success or failure of the check is the only
        /// output.
        /// </summary>
        Task<Result> CheckKeyword(ConfigurationKeyType keyNo, string keyword, CancellationToken cancellationToken);
        /// <summary>
        /// The code comes back as a string inside Result. UnlockDevice then takes a code string and
        /// returns KeywordInfo.
        /// </summary>
        Task<Result<string>> GetUnlockCode(string target, bool disableLog, CancellationToken cancellationToken);
        Task<Result<KeywordInfo>> UnlockDevice(string code, CancellationToken cancellationToken);
        Task<Result> UnlockSimCard(string lockCode, CancellationToken cancellationToken);
    }
}
