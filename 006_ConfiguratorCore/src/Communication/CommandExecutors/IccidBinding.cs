/*
 * Passes ICCID binding requests to the IccidBinding commands of a manager obtained with Get(true),
 * chaining through OnSuccess. Every call uses the caller's token directly, with no linking to a
 * shared cancellation source.
 */
using Configurator.Base.Functional;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Helpers.Enums;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.CommandExecutors;

internal class IccidBinding : IIccidBindingCommands
{
    private readonly IConnectionManagerUser _connectionManager;

    public IccidBinding(IConnectionManagerUser connectionManager)
    {
        _connectionManager = connectionManager;
    }

    public Task<Result<AdvancedResponse>> GetIccidBindStatus(CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true).OnSuccess(cm =>
            cm.IccidBinding.GetIccidBindStatus(cancellationToken));
    }

    public Task<Result<AdvancedResponse>> BindIccid(string activationCode, CancellationToken cancellationToken)
    {
        // Binding and unlocking pass an extra fixed argument of 60000, which the status and
        // parameter reads do not.
        return _connectionManager.Get(true).OnSuccess(cm =>
             cm.IccidBinding.BindIccid(activationCode, 60000, cancellationToken));
    }

    public Task<Result<AdvancedResponse>> UnlockIccid(string activationCode, CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true).OnSuccess(cm =>
           cm.IccidBinding.UnlockIccid(activationCode, 60000, cancellationToken));
    }

    public Task<Result<AdvancedResponse>> GetSingleParameterData(DeviceStatusParameterId parameterId, CancellationToken cancellationToken)
    {
        return _connectionManager.Get(true).OnSuccess(cm =>
          cm.IccidBinding.GetSingleParameterData(parameterId, cancellationToken));
    }
}
