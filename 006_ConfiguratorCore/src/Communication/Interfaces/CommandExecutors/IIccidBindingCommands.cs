using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Helpers.Enums;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.Interfaces.CommandExecutors;

/// <summary>
/// ICCID binding: reading its status, binding, unlocking, and reading single status parameters.
/// </summary>
public interface IIccidBindingCommands
{
    /// <summary>
    /// Gets the ICCID bind status.
    /// </summary>
    /// <returns>
    /// What is in the AdvancedResponse? Current ICCID binding status:
    ///   0 - unbound.<br/>
    ///   1 - bound.<br/>
    ///   2 - unlocked.<br/>
    /// </returns>
    Task<Result<AdvancedResponse>> GetIccidBindStatus(CancellationToken cancellationToken);
        
    /// <summary>
    /// Bind a ICCID using an activation code.
    /// </summary>
    /// <param name="activationCode">entered activation code</param>
    /// <returns>
    /// What is in the AdvancedResponse? Current ICCID binding status after binding operation:
    ///   0 - unbound.<br/>
    ///   1 - bound.<br/>
    ///   2 - unlocked.<br/>
    /// </returns>
    Task<Result<AdvancedResponse>> BindIccid(string activationCode, CancellationToken cancellationToken);

    /// <summary>
    /// Unlock currently bound ICCID using an activation code.
    /// </summary>
    /// <param name="activationCode">entered activation code</param>
    /// <returns>
    /// What is in the AdvancedResponse? Current ICCID binding status after unlock operation:
    ///   0 - unbound.<br/>
    ///   1 - bound.<br/>
    ///   2 - unlocked.<br/>
    /// </returns>
    Task<Result<AdvancedResponse>> UnlockIccid(string activationCode, CancellationToken cancellationToken);

    /// <summary>
    /// Get single parameter data from device.
    /// </summary>
    /// <param name="parameterId">Wanted parameter ID</param>
    /// <returns>
    /// If parameter available in device, raw parameter data will be return.
    /// </returns>
    Task<Result<AdvancedResponse>> GetSingleParameterData(DeviceStatusParameterId parameterId, CancellationToken cancellationToken);
}
