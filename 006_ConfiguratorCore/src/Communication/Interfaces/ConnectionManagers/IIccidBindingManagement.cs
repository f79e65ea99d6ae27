/*
 * Declares the binding calls: reading one status parameter by DeviceStatusParameterId, reading the
 * bind status, and binding or unlocking with an activation code. Every call returns the raw
 * AdvancedResponse inside a Result.
 */
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Helpers.Enums;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.Interfaces.ConnectionManagers
{
    public interface IIccidBindingManagement
    {
        Task<Result<AdvancedResponse>> GetSingleParameterData(DeviceStatusParameterId parameterId, CancellationToken cancellationToken);
        Task<Result<AdvancedResponse>> GetIccidBindStatus(CancellationToken cancellationToken);
        /// <summary>
        /// timeoutOverride is a plain int, and no unit is stated here. UnlockIccid takes the same
        /// pair of arguments.
        /// </summary>
        Task<Result<AdvancedResponse>> BindIccid(string activationCode, int timeoutOverride, CancellationToken cancellationToken);
        Task<Result<AdvancedResponse>> UnlockIccid(string activationCode, int timeoutOverride, CancellationToken cancellationToken);
    }
}
