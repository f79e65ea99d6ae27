using Configurator.Base.Functional;
using Configurator.Core.Communication.ConnectionManagers.Ft;
using Configurator.Shared.Device;
using Configurator.Shared.Web;

namespace Configurator.Core.Communication.ConnectionManagers
{
    internal partial class DeviceInfoManagement
    {
        /// <summary>
        /// Marks the FT device authorized when its keyword status says so: no key is set, or the
        /// key was entered on this connection.
        /// </summary>
        private async Task<Result<DeviceInfo>> ReadAuthorizationInfo(DeviceInfo deviceInfo, CancellationToken cancellationToken)
        {
            return await new FtSecurity(_ftConnectionContext).GetKeywordStatus(cancellationToken)
                .OnSuccess(keywordInfo =>
                {
                    deviceInfo.Authorized = keywordInfo.IsAuthorized;
                    return Result.Ok(deviceInfo);
                });
        }
    }
}
