/*
 * Serves user settings and system information over authorized, language-prefixed endpoints.
 * Reading settings and saving settings and hidden options are passed straight to SettingsService,
 * and only saving user settings checks the returned result, mapping a failure to a bad request.
 * System information is built from the injected configuration info and the device families the
 * metadata collector reports. The application name and version come from Electron when the
 * Electron app is ready and from fixed values otherwise.
 */
using Configurator.Core.Services;
using Configurator.Shared.Configuration.ConfigurationInfo;
using ConfiguratorReact.ElectronNET;
using ConfiguratorReact.ExtensionMethods;
using ConfiguratorReact.Middleware;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using ElectronNET.API;
using Configurator.Shared.Extensions;
using Configurator.Base.Device;
using MetadataGenerator.Helpers;
using Configurator.Shared.Models.Settings;

namespace ConfiguratorReact.Controllers
{
    [Authorize]
    [ApiController]
    [Route("api/{lang}/settings")]
    [MiddlewareFilter(typeof(RequestLocalizationPipeline))]
    public class SettingsController : ControllerBase
    {
        private readonly SettingsService _settingsService;

        public SettingsController(SettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        /// <summary>
        /// Get all settings
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [ProducesResponseType(200, Type = typeof(Configurator.Shared.Models.Settings.UserSettings))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> GetUserSettings(string hwVersion, int specId, bool online)
        {
            // The hardware version, spec id and online flag come from the query string without
            // validation, and whatever the service returns is sent with 200.
            var res = await _settingsService.GetUserSettingsAsync(hwVersion, specId, online);

            return Ok(res);
        }

        /// <summary>
        /// Saves user settings
        /// </summary>
        /// <param name="userSettings"></param>
        /// <returns></returns>
        [HttpPost]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> SetUserSettings(Configurator.Shared.Models.Settings.UserSettings userSettings)
        {
            var res = await _settingsService.SetUserSettingsAsync(userSettings);
            // On failure the result's error text becomes the problem details message; success
            // returns an empty 200.
            if (res.IsFailure)
            {
                return this.ProblemBadRequest(res.Error);
            }

            return Ok();
        }

        /// <summary>
        /// Saves user hiden options
        /// </summary>
        /// <param name="hideOptions"></param>
        /// <returns></returns>
        [HttpPost("HideOptions")]
        [ProducesResponseType(200)]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))] 
        public async Task<IActionResult> SetHideOptions(HideOptions hideOptions)
        {
            // The service call is awaited but nothing it returns is examined, so this action
            // answers 200 whenever the call does not throw.
            await _settingsService.SetHideOptionsAsync(hideOptions);

            return Ok();
        }

        /// <summary>
        /// Gets the current system information
        /// </summary>
        /// <returns></returns>
        [HttpGet("systeminformation")]
        [ProducesResponseType(200, Type = typeof(Configurator.Shared.Models.SystemInformation))]
        [ProducesResponseType(400, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> GetSystemInformation([FromServices] ConfigurationsInfo configurationsInfo,
                                                              IMetadataDocumentsCollector documentsCollector)
        {
            var systemInformation = await CreateSystemInformationAsync(configurationsInfo, documentsCollector.GetAvailableConfigurationDeviceFamilies());

            return Ok(systemInformation);
        }

        /// <summary>
        /// Creates the record with the application name first. The version is then swapped in
        /// through a with-expression, which yields a copy and leaves every other field as Create
        /// set it.
        /// </summary>
        private static async Task<Configurator.Shared.Models.SystemInformation> CreateSystemInformationAsync(ConfigurationsInfo configurationsInfo, IEnumerable<DeviceFamily> supportedDeviceFamilies)
        {
            var systemInformation = Configurator.Shared.Models.SystemInformation.Create(
                configurationsInfo, 
                supportedDeviceFamilies, 
                await GetApplicationNameAsync());
            // The desktop application's version is Electron's, as the user information gives it.
            return Electron.App.IsReady ? systemInformation with { ApplicationVersion = await VersionChecker.GetVersion() } : systemInformation;
        }

        /// <summary>
        /// When Electron is ready, the raw name Electron reports is reformatted for display. This
        /// readiness check is made independently of the one in CreateSystemInformationAsync.
        /// </summary>
        private static async Task<string> GetApplicationNameAsync()
        {
            return Electron.App.IsReady ?
                HumanizeElectronAppName(await Electron.App.NameAsync) :
                // During development the application is not started by electron
                "DRALAVO Dev";
        }

        /// <summary>
        /// Splits on every hyphen, passes each token through FirstCharToUpper and rejoins the
        /// tokens with single spaces, so "a-b-c" gives three tokens joined by two spaces. A null,
        /// empty or whitespace-only name returns an empty string before any splitting.
        /// </summary>
        private static string HumanizeElectronAppName(string appName)
        {
            if (string.IsNullOrWhiteSpace(appName))
            {
                return string.Empty;
            }

            return string.Join(" ", appName
                .Split("-")
                .Select(token => token.FirstCharToUpper()));
        }
    }
}
