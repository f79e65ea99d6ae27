/*
 * Reads device status parameters and the ICCID binding state, and sends bind and unlock commands
 * carrying an activation code. Each method wraps one ExecuteAdvancedCommandWithResponse call in an
 * unstarted Task passed to the link guard. The full AdvancedResponse is returned for the caller to
 * interpret.
 */
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Configurator.Base.Converters;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.Shared.Asynchronous;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Helpers.Enums;
using Configurator.Shared.Web;
using Configurator.Base.Communication.Commands.AdvancedCommands.Enums;

namespace Configurator.Core.Communication.ConnectionManagers.Fmb;

internal class FmbIccidBinding : IIccidBindingManagement
{
    private readonly FmbInternalCommands _internalCommands;
    private readonly AsyncSemaphoreGuard _linkGuard;

    /// <summary>
    /// Both dependencies are stored without null checks.
    /// </summary>
    public FmbIccidBinding(
        FmbInternalCommands internalCommands,
        AsyncSemaphoreGuard linkGuard)
    {
        _internalCommands = internalCommands;
        _linkGuard = linkGuard;
    }

    public async Task<Result<AdvancedResponse>> GetSingleParameterData(DeviceStatusParameterId parameterId,
        CancellationToken cancellationToken)
    {
        // The parameter id is cast to short and written as two big-endian bytes, so id 0x0102
        // becomes [0x01, 0x02].
        return await _linkGuard.RunAsync(new Task<Result<AdvancedResponse>>(() => _internalCommands
            .ExecuteAdvancedCommandWithResponse(CommandId.GetParam,
                EndianBitConverter.Big.GetBytes((short)parameterId), cancellationToken).Result), nameof(GetSingleParameterData));
    }

    public async Task<Result<AdvancedResponse>> GetIccidBindStatus(CancellationToken cancellationToken)
    {
        // The activation-code state request carries an empty payload.
        return await _linkGuard.RunAsync(new Task<Result<AdvancedResponse>>(() => _internalCommands
            .ExecuteAdvancedCommandWithResponse(CommandId.GetActivationCodeState, [], cancellationToken).Result), nameof(GetIccidBindStatus));
    }

    public async Task<Result<AdvancedResponse>> BindIccid(string activationCode, int timeoutOverride, CancellationToken cancellationToken)
    {
        // The activation code is sent as ASCII bytes, and timeoutOverride is passed straight to
        // the helper.
        return await _linkGuard.RunAsync(new Task<Result<AdvancedResponse>>(() => _internalCommands
            .ExecuteAdvancedCommandWithResponse(CommandId.BindIccidId, Encoding.ASCII.GetBytes(activationCode),
                timeoutOverride,cancellationToken).Result), nameof(BindIccid));
    }

    public async Task<Result<AdvancedResponse>> UnlockIccid(string activationCode, int timeoutOverride, CancellationToken cancellationToken)
    {
        // Builds its payload the same way as BindIccid, but sends CommandId.UnLockIccid.
        return await _linkGuard.RunAsync(new Task<Result<AdvancedResponse>>(() => _internalCommands
            .ExecuteAdvancedCommandWithResponse(CommandId.UnLockIccid, Encoding.ASCII.GetBytes(activationCode),
                timeoutOverride, cancellationToken).Result), nameof(UnlockIccid));
    }
}
