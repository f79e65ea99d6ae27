/*
 * Returns the current user's information on an authorized route without a language segment. It
 * adds whether the desktop feature flag is on and, only when it is, the application version from
 * VersionChecker.
 */
using Configurator.Core.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using ConfiguratorReact.ElectronNET;
using Microsoft.FeatureManagement;

namespace ConfiguratorReact.Controllers
{
    [Authorize]
    [ApiController]
    [Route("api/userinfo")]
    public class UserInfoController : ControllerBase
    {
        private readonly StartupService _startupService;
        private readonly IFeatureManager _featureManager;

        public UserInfoController(StartupService startupService, IFeatureManager featureManager)
        {
            _startupService = startupService;
            _featureManager = featureManager;
        }

        /// <summary>
        /// Returns user information
        /// </summary>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(Configurator.Shared.Models.UserInfo))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> GetUserInfo()
        {
            var userInfo = await _startupService.GetUserInfoAsync();

            var isDesktopVersion = await _featureManager.IsEnabledAsync(nameof(Configurator.Shared.Constants.FeatureFlags.DesktopApplication));
            userInfo.DesktopVersion = isDesktopVersion;

            // When the flag is off, AppVersion stays as the service set it; in the desktop build
            // it is overwritten with the version VersionChecker reports.
            if (isDesktopVersion)
            {
                userInfo.AppVersion = await VersionChecker.GetVersion();
            }

            return Ok(userInfo);
        }
    }
}
