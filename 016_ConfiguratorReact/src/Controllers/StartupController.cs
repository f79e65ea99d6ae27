/*
 * Provides the start-up data the client fetches over authorized, language-prefixed endpoints: user
 * info, translations, connected hardware, dynamic feature flags and experimental configurations,
 * plus a call to load a configuration from a path. Several actions forward to the injected
 * StartupService and return its value with 200, while others receive a service through
 * [FromServices] per request. The translation endpoint sets the current language through
 * LocalizerService before it reads translations.
 */
using Configurator.Core.Services;
using Configurator.Shared.Configuration;
using Configurator.Shared.Configuration.ConfigurationInfo;
using Configurator.Shared.Hardware;
using Configurator.Shared.Models;
using ConfiguratorReact.Middleware;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.FeatureManagement;

namespace ConfiguratorReact.Controllers
{
    [Authorize]
    [ApiController]
    [Route("api/{lang}/startup")]
    [MiddlewareFilter(typeof(RequestLocalizationPipeline))]
    public class StartupController : ControllerBase
    {
        private readonly StartupService _startupService;

        public StartupController(StartupService startupService)
        {
            _startupService = startupService;
        }

        /// <summary>
        /// Gets the current user info
        /// </summary>
        /// <returns></returns>
        [HttpGet("userinfo")]
        [ProducesResponseType(200, Type = typeof(UserInfo))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> GetUserInfo([FromServices] IFeatureManager featureManager)
        {
            var userInfo = await _startupService.GetUserInfoAsync();

            // The DesktopApplication flag is looked up by its name and assigned onto the user info
            // object, replacing any value the service set.
            var desktopVersion = await featureManager.IsEnabledAsync(nameof(Configurator.Shared.Constants.FeatureFlags.DesktopApplication));
            userInfo.DesktopVersion = desktopVersion;

            return Ok(userInfo);
        }

        /// <summary>
        /// Gets the translations for the current language
        /// </summary>
        /// <returns></returns>
        [HttpGet("translations")]
        [ProducesResponseType(200, Type = typeof(Dictionary<string, string>))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> GetTranslations(int configurationId, [FromServices] LocalizerService localizerService, CancellationToken ct)
        {
            // Uses the two-letter code of the current thread's UI culture together with the
            // configuration id. This call is awaited before GetTranslations runs, so any language
            // state it sets is in place when translations are read, and the request's cancellation
            // token can abort it.
            await localizerService.SetCurrentLanguageAsync(Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, configurationId, ct);

            var translations = _startupService.GetTranslations();

            return Ok(translations);
        }

        /// <summary>
        /// Gets the list of connected devices
        /// </summary>
        /// <returns></returns>
        [HttpGet("devices")]
        [ProducesResponseType(200, Type = typeof(HardwareInfo))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public IActionResult GetDevices()
        {
            var hardwareInfo = _startupService.GetHardwareInfo();

            return Ok(hardwareInfo);
        }

        [HttpGet("getdynamicfeatures")]
        [ProducesResponseType(200, Type = typeof(IDictionary<string, bool>))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public IActionResult GetDynamicFeatures([FromServices] IDynamicFeaturesChecker dynamicFeaturesChecker)
        {
            // Returns the checker's flags unchanged, which the declared response type gives as a
            // map from name to enabled.
            return Ok(dynamicFeaturesChecker.GetFeatureFlags());
        }

        /// <summary>
        /// Returns all available experimental configurations
        /// </summary>
        /// <returns></returns>
        [HttpGet("experimentalConfigurations")]
        [ProducesResponseType(200, Type = typeof(List<ExternalConfigurationInfo>))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> GetExperimentalConfigurations()
        {
            var configurations = await _startupService.GetAvailableExperimentalConfigurationsAsync();

            return Ok(configurations);
        }

        [HttpPost("useExternalConfiguration")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public IActionResult UseExternalConfiguration([FromBody] string path)
        {
            // The path arrives as a bare JSON string in the body and is handed over without
            // checks; 200 is returned as long as loading does not throw.
            _startupService.LoadCustomConfiguration(path);
            return Ok();
        }

    }
}
