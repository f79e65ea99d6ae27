/*
 * Forwards command requests to a connection manager obtained from IConnectionManagerUser. Each
 * method asks for a manager and, through OnSuccess, calls the matching command on it. Some
 * commands get a token linked to the shared LinkCancellationToken, so a disconnect's Cancel also
 * stops them. The others receive the caller's token unchanged.
 */
using Configurator.Base.Communication;
using Configurator.Base.Functional;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Shared.Device;
using Configurator.Shared.Helpers.Enums;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Core.Communication.CommandExecutors;

internal class GenericCommands : IGenericCommands
{
    private readonly IConnectionManagerUser _connectionManager;
    private readonly LinkCancellationToken _linkCancellationToken;
    private readonly CurrentDevice _currentDevice;

    public GenericCommands(IConnectionManagerUser connectionManager, LinkCancellationToken linkCancellationToken, CurrentDevice currentDevice)
    {
        _connectionManager = connectionManager;
        _linkCancellationToken = linkCancellationToken;
        _currentDevice = currentDevice;
    }

    /// <summary>
    /// The linked token ends this request when either the caller cancels or the shared source is
    /// cancelled.
    /// </summary>
    public Task<Result<List<ushort>>> OnGetLvCanProgramNumbers(CancellationToken ct)
    {
        return _connectionManager.Get(true).OnSuccess(cm =>
            cm.GenericCommands.GetLvCanProgramNumbers(_linkCancellationToken.Get(ct).Token));
    }

    /// <summary>
    /// Uses the raw caller token, so the shared link cancellation does not interrupt formatting.
    /// The current device's features are passed so the command can depend on them.
    /// </summary>
    public Task<Result> OnFormatMicroSd(CancellationToken ct)
    {
        return _connectionManager.Get(true).OnSuccess(cm =>
            cm.GenericCommands.FormatMicroSd(_currentDevice.DeviceFeatures, ct));
    }

    public Task<Result<DeviceInfo>> OnGetDeviceInfoFromPort(string port, ConnectionType connectionType, CancellationToken ct)
    {
        // Unlike the other commands, this passes false and an explicit connection type, and
        // queries the given port rather than the current device's port.
        return _connectionManager.Get(false, connectionType).OnSuccess(cm =>
            cm.DeviceInfoManagement.GetDeviceInfoFromPort(port, _linkCancellationToken.Get(ct).Token));
    }

    public Task<Result> OnEscapeTransparentMode(CancellationToken ct)
    {
        return _connectionManager.Get(true).OnSuccess(cm => cm.GenericCommands.ExitBlueNrgTransparentMode(ct));
    }

    public Task<Result> OnRebootAsyncCommand(CancellationToken ct)
    {
        return _connectionManager.Get(true).OnSuccess(cm => cm.GenericCommands.Reboot(ct));
    }

    /// <summary>
    /// Teikia naudojama grafinėje sąsajoje ir visada grąžina einamą įrenginio informaciją
    /// </summary>
    public async Task<Result<DeviceInfo>> OnGetDeviceInfo(CancellationToken ct, bool checkAuthorizationStatus = true)
    {
        // Unlike its siblings, this method awaits the chained result instead of returning the task
        // directly.
        return await _connectionManager.Get(true).OnSuccess(cm =>
                cm.DeviceInfoManagement.GetDeviceInfo(checkAuthorizationStatus, _linkCancellationToken.Get(ct).Token));
    }

    public Task<Result<byte[]>> GetSenorsIds(SensorType sensorType, CancellationToken ct)
    {
        // The sensor type selects which IDs are requested; the call is cancellable by the shared
        // link.
        return _connectionManager.Get(true).OnSuccess(p => p.GenericCommands.GetSenorsIds(sensorType, _linkCancellationToken.Get(ct).Token));
    }

    public Task<Result> OnCheckTsmConnection(CancellationToken ct)
    {
        return _connectionManager.Get(true).OnSuccess(cm => cm.GenericCommands.CheckTsmConnection(ct));
    }

    public Task<Result> ToggleOnDoutAsync(int id, CancellationToken ct)
    {
        // On and off for the same output differ only in the command called; both take the output
        // id and a linked token.
        return _connectionManager.Get(true).OnSuccess(cm => cm.GenericCommands.ToggleOnDout(id, _linkCancellationToken.Get(ct).Token));
    }

    public Task<Result> ToggleOffDoutAsync(int id, CancellationToken ct)
    {
        return _connectionManager.Get(true).OnSuccess(cm => cm.GenericCommands.ToggleOffDout(id, _linkCancellationToken.Get(ct).Token));
    }

    public async Task<Result<ICollection<ulong>>> GetLoginIds(CancellationToken ct)
    {
        // Checks the manager result explicitly instead of chaining. On failure it wraps the
        // manager's error in a formatted resource message before returning, and the command is
        // never sent.
        var authorizationGetResult = _connectionManager.Get(true);
        if (authorizationGetResult.IsFailure)
            return Result.Fail<ICollection<ulong>>(
                string.Format(Resources.ErrorCreatingConnectionManagerFmt0, authorizationGetResult.Error));

        return await authorizationGetResult.Value.GenericCommands.GetLogInIds(ct);
    }

    /// <summary>
    /// The status-transfer arguments are handed through unchanged, and the command's string reply
    /// becomes the result value.
    /// </summary>
    public Task<Result<string>> OnExecuteDynamicCommand(Shared.Communication.Models.StatusTransferArgs statusTransferArgs, CancellationToken ct)
    {
        return _connectionManager.Get(true).OnSuccess(cm => cm.GenericCommands.ExecuteDynamicCommand(statusTransferArgs, ct));
    }

    public Task<Result> OnSendTextCommandToDeviceAsync(string command, CancellationToken ct)
    {
        return _connectionManager.Get(true).OnSuccess(cm => cm.GenericCommands.SendTextCommandToDeviceAsync(command, ct));
    }
}
