/*
 * Forwards keyword (password), unlock and SIM PIN commands to the security command set of the
 * connection returned by _connectionManager, and hands back its Result. Every method starts with
 * _connectionManager.Get() and chains the device call with OnSuccess. Set, remove, change and
 * check keyword add a second OnSuccess step that records the resulting key value on _currentDevice
 * through SetPassword. That step keeps the cached password for each key number in line with what
 * was just sent to the device.
 */
using Configurator.Base.Functional;
using Configurator.Base.Communication;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Shared.Communication;
using Configurator.Shared.Configuration;
using Configurator.Shared.Conventions;
using Configurator.Shared.Device;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.CommandExecutors;

internal class Security : ISecurityCommands
{
    private readonly IConnectionManagerUser _connectionManager;
    /// <summary>
    /// Each method except the SIM unlock passes the caller's token through Get here and gives the
    /// device call the Token of what comes back.
    /// </summary>
    private readonly LinkCancellationToken _linkCancellationToken;
    /// <summary>
    /// Receives the per-key password after set, change, check and remove keyword succeed.
    /// </summary>
    private readonly CurrentDevice _currentDevice;

    public Security(IConnectionManagerUser connectionManager, LinkCancellationToken linkCancellationToken, CurrentDevice currentDevice)
    {
        _connectionManager = connectionManager;
        _linkCancellationToken = linkCancellationToken;
        _currentDevice = currentDevice;
    }

    /// <summary>
    /// Only setKeywordText is cached for keyNo; the repeat copy is forwarded to the device and not
    /// stored.
    /// </summary>
    public Task<Result<KeywordInfo>> SetKeyword(string setKeywordText, string setKeywordTextRepeat, ConfigurationKeyType keyNo, CancellationToken cancellationToken)
    {
        return _connectionManager.Get()
            .OnSuccess(cm => cm.Security.SetKeyword(setKeywordText, setKeywordTextRepeat, keyNo, _linkCancellationToken.Get(cancellationToken).Token))
            .OnSuccess(_ => _currentDevice.SetPassword(keyNo, setKeywordText));
    }

    public Task<Result<KeywordInfo>> EnterKeyword(string keyword, CancellationToken cancellationToken)
    {
        return _connectionManager.Get()
            .OnSuccess(cm => cm.Security.EnterKeyword(keyword, _linkCancellationToken.Get(cancellationToken).Token));
    }

    public Task<Result<KeywordInfo>> GetKeywordStatus(CancellationToken cancellationToken)
    {
        return _connectionManager.Get()
            .OnSuccess(cm => cm.Security.GetKeywordStatus(_linkCancellationToken.Get(cancellationToken).Token));  
    }

    /// <summary>
    /// Overload that names a port; disableLog is forwarded unchanged.
    /// </summary>
    public Task<Result<KeywordInfo>> GetKeywordStatus(string port, bool disableLog, CancellationToken cancellationToken)
    {
        return _connectionManager.Get()
            .OnSuccess(cm => cm.Security.GetKeywordStatus(port, disableLog, _linkCancellationToken.Get(cancellationToken).Token));
    }

    public Task<Result<KeywordInfo>> RemoveKeyword(ConfigurationKeyType keyNo, CancellationToken cancellationToken)
    {
        return _connectionManager.Get()
            .OnSuccess(cm => cm.Security.RemoveKeyword(keyNo, _linkCancellationToken.Get(cancellationToken).Token))
            .OnSuccess(_ => _currentDevice.SetPassword(keyNo, null));
    }

    public Task<Result<KeywordInfo>> ChangeKeyword(string changeOldKeyword, string changeNewKeyword, ConfigurationKeyType keyNo, CancellationToken cancellationToken)
    {
        return _connectionManager.Get()
            .OnSuccess(cm => cm.Security.ChangeKeyword(changeOldKeyword, changeNewKeyword, keyNo, _linkCancellationToken.Get(cancellationToken).Token))
            .OnSuccess(_ => _currentDevice.SetPassword(keyNo, changeNewKeyword));  
    }

    /// <summary>
    /// Returns the device's unlock code as a string and caches nothing.
    /// </summary>
    public Task<Result<string>> OnGetUnlockCode(string port, bool disableLog, CancellationToken cancellationToken)
    {
        return _connectionManager.Get()
            .OnSuccess(cm=> cm.Security.GetUnlockCode(port, disableLog, _linkCancellationToken.Get(cancellationToken).Token));
    }

    public Task<Result<KeywordInfo>> UnlockDevice(string code, CancellationToken token)
    {
        return _connectionManager.Get()
            .OnSuccess(cm => cm.Security.UnlockDevice(code, _linkCancellationToken.Get(token).Token));
    }

    public Task<Result<SimOperationInfo>> OnSimPinOperationAsyncCommand(int simId, SimPinOperationCode operationCode, string currentPin, string newPin, CancellationToken cancellationToken)
    {
        return _connectionManager.Get()
            .OnSuccess(cm => cm.Security.SimPinOperation(simId, operationCode, currentPin, newPin, _linkCancellationToken.Get(cancellationToken).Token));
    }

    /// <summary>
    /// Awaits the chained call with ConfigureAwait(false) instead of returning the task directly as
    /// the other methods do.
    /// </summary>
    public async Task<Result> UnlockSimCardCommand(string lockCode, CancellationToken cancellation)
    {
        return await _connectionManager.Get()
            .OnSuccess(cm => cm.Security.UnlockSimCard(lockCode, cancellation)).ConfigureAwait(false);
    }

    public Task<Result> CheckKeyword(ConfigurationKeyType keyNo, string keyword, CancellationToken cancellationToken)
    {
        return _connectionManager.Get()
            .OnSuccess(cm => cm.Security.CheckKeyword(keyNo, keyword, _linkCancellationToken.Get(cancellationToken).Token))
            .OnSuccess(() => _currentDevice.SetPassword(keyNo, keyword));  
    }
}
