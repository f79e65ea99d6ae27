/*
 * Forwards status queries and counter resets to the status command set of the connection returned
 * by _connectionManager, wrapping each outcome in a Result. The internal and extended status
 * queries run inside _commandGuard.RunAsync, labelled with their method name. The Io, Obd, Lvcan,
 * single-parameter, SIM security and reset calls go straight to the connection. Every call passes
 * the caller's token through _linkCancellationToken.Get and uses the Token it returns.
 */
using Configurator.Base.Functional;
using Configurator.Base.Communication;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Shared.Asynchronous;
using Configurator.Shared.Conventions;
using Configurator.Shared.Web;
using Configurator.Shared.Communication;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Communication.Responses.AdvancedResponses;

namespace Configurator.Core.Communication.CommandExecutors;

internal class Status : IStatusCommands
{
    private readonly IConnectionManagerUser _connectionManager;
    private readonly LinkCancellationToken _linkCancellationToken;
    /// <summary>
    /// Injected guard; only the internal and extended status queries are routed through it.
    /// </summary>
    private readonly AsyncSemaphoreGuard _commandGuard;

    public Status(IConnectionManagerUser connectionManager, LinkCancellationToken linkCancellationToken, AsyncSemaphoreGuard commandGuard)
    {
        _connectionManager = connectionManager;
        _linkCancellationToken = linkCancellationToken;
        _commandGuard = commandGuard;
    }

    /// <summary>
    /// A lambda is given to RunAsync rather than a started task, so the connection lookup and
    /// device call begin only when the guard invokes it.
    /// </summary>
    public async Task<Result<CommonDeviceStatus>> OnGetInternalStatusAsync(CancellationToken cancellationToken)
    {
        return await _commandGuard.RunAsync(
            () => _connectionManager.Get()
                .OnSuccess(async cm => await cm.Status.GetInternalDeviceStatusAsync(_linkCancellationToken.Get(cancellationToken).Token)),
            nameof(OnGetInternalStatusAsync));
    }

    /// <summary>
    /// extendedStatusDataGroup picks which group the device reports; it is forwarded unchanged
    /// inside the guarded lambda.
    /// </summary>
    public async Task<Result<CommonDeviceStatus>> OnGetExtendedStatusGroupAsync(ExtendedStatusDataGroups extendedStatusDataGroup, CancellationToken cancellationToken)
    {
        return await _commandGuard.RunAsync(
            () => _connectionManager.Get()
                .OnSuccess(async cm => await cm.Status.GetExtendedDeviceStatusAsync(extendedStatusDataGroup, _linkCancellationToken.Get(cancellationToken).Token)),
            nameof(OnGetExtendedStatusGroupAsync));
    }
    /// <summary>
    /// Each list entry pairs a uint with StatusData as returned by the connection; unlike the two
    /// queries above, no guard is taken.
    /// </summary>
    public Task<Result<List<ResponseValueT<uint, StatusData>>>> OnGetIoStatus(CancellationToken cancellationToken)
    {
        return _connectionManager.Get()
        .OnSuccess(cm => cm.Status.GetIoDeviceStatus(_linkCancellationToken.Get(cancellationToken).Token));
    }

    public Task<Result<List<ResponseValueT<uint, StatusData>>>> OnGetObdStatus(CancellationToken cancellationToken)
    {
        return _connectionManager.Get()
        .OnSuccess(cm => cm.Status.GetObdDeviceStatus(_linkCancellationToken.Get(cancellationToken).Token));
    }

    public Task<Result<List<ResponseValueT<uint, StatusData>>>> OnGetLvcanStatus(CancellationToken cancellationToken)
    {
        return _connectionManager.Get()
        .OnSuccess(cm => cm.Status.GetLvcanDeviceStatus(_linkCancellationToken.Get(cancellationToken).Token));
    }

    /// <summary>
    /// Each of the four reset methods clears one sent or received data or SMS counter on the device
    /// and returns a Result without a value.
    /// </summary>
    public Task<Result> OnResetSentData(CancellationToken cancellationToken)
    {
        return _connectionManager.Get()
            .OnSuccess(cm => cm.Status.ResetSentData(_linkCancellationToken.Get(cancellationToken).Token));
    }

    public Task<Result> OnResetReceivedData(CancellationToken cancellationToken)
    {
        return _connectionManager.Get()
            .OnSuccess(cm => cm.Status.ResetReceivedData(_linkCancellationToken.Get(cancellationToken).Token));
    }

    public Task<Result> OnResetReceivedSms(CancellationToken cancellationToken)
    {
        return _connectionManager.Get()
            .OnSuccess(cm => cm.Status.ResetReceivedSms(_linkCancellationToken.Get(cancellationToken).Token));
    }

    public Task<Result> OnResetSentSms(CancellationToken cancellationToken)
    {
        return _connectionManager.Get()
            .OnSuccess(cm => cm.Status.ResetSentSms(_linkCancellationToken.Get(cancellationToken).Token));
    }

    /// <summary>
    /// parameterId is forwarded unchanged; the result has the same shape as one item of the Io, Obd
    /// and Lvcan lists.
    /// </summary>
    public Task<Result<ResponseValueT<uint, StatusData>>> GetSingleStatusParameter(ushort parameterId, CancellationToken cancellationToken)
    {
        return _connectionManager.Get()
            .OnSuccess(cm => cm.Status.GetSingleStatusParameter(parameterId, _linkCancellationToken.Get(cancellationToken).Token));
    }

    /// <summary>
    /// Returns the SIM security status reported by the connection, with no guard and no caching.
    /// </summary>
    public Task<Result<SimSecurityStatus>> GetSimSecurityStatusAsync(CancellationToken cancellationToken)
    {
        return _connectionManager.Get()
            .OnSuccess(cm => cm.Status.GetSimSecurityStatusAsync(_linkCancellationToken.Get(cancellationToken).Token));
    }
}
