/*
 * Serves ICCID binding for the FT connection through IIccidBindingManagement. Binding, unlocking,
 * bind status and single-parameter reads each throw NotImplementedException with a message taken
 * from CommonFt.GetCurrentMemberName, so a caller receives an exception instead of a failed
 * Result. The activation codes, timeout overrides and tokens passed in are not used.
 */
using System.Threading;
using System.Threading.Tasks;
using Configurator.Core.Communication.Interfaces.ConnectionManagers;
using Configurator.FtCommon;
using Configurator.Shared.Communication.Responses.AdvancedResponses;
using Configurator.Shared.Helpers.Enums;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.ConnectionManagers.Ft
{
    internal class FtIccidBinding : IIccidBindingManagement
    {
        public Task<Result<AdvancedResponse>> BindIccid(string activationCode, int timeoutOverride, CancellationToken cancellationToken)
        {
            throw new System.NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        public Task<Result<AdvancedResponse>> GetIccidBindStatus(CancellationToken cancellationToken)
        {
            throw new System.NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        public Task<Result<AdvancedResponse>> GetSingleParameterData(DeviceStatusParameterId parameterId, CancellationToken cancellationToken)
        {
            throw new System.NotImplementedException(CommonFt.GetCurrentMemberName());
        }

        public Task<Result<AdvancedResponse>> UnlockIccid(string activationCode, int timeoutOverride, CancellationToken cancellationToken)
        {
            throw new System.NotImplementedException(CommonFt.GetCurrentMemberName());
        }
    }
}
