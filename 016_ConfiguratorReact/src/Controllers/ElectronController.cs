/*
 * Gives the web front end access to desktop shell features: native open and save file dialogs,
 * opening folders in the system file browser, and a privacy policy window. Dialog actions go to
 * static helpers and return what the user picked. The two path actions first check that the folder
 * exists; if it doesn't, they log an error and return a not-found problem. Only then do they ask
 * the native executor to open the folder. The log folder is looked up through the settings service
 * from the requested log type.
 */
using Configurator.Core.Services;
using Configurator.Shared.Configuration;
using Configurator.StaticResources;
using ConfiguratorReact.ElectronNET.Dialogs;
using ConfiguratorReact.ElectronNET.NativeAppExecutor;
using ConfiguratorReact.ExtensionMethods;
using ConfiguratorReact.Middleware;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.FeatureManagement.Mvc;
using NLog;
using Constants = ConfiguratorReact.Settings.Constants;
using Dialogs = ConfiguratorReact.ElectronNET.Dialogs.Dialogs;

namespace ConfiguratorReact.Controllers;

[FeatureGate(nameof(DynamicFeature.DesktopApplication))]
[Authorize]
[ApiController]
[Route("api/{lang}/electron")]
[MiddlewareFilter(typeof(RequestLocalizationPipeline))]
public class ElectronController : ControllerBase
{
    /// <summary>
    /// A single static logger is shared by all instances, because controllers are created anew for
    /// each request.
    /// </summary>
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private readonly SettingsService _settingsService;

    public ElectronController(SettingsService settingsService)
    {
        _settingsService = settingsService;
    }

    [HttpPost("opendialog")]
    [ProducesResponseType(200, Type = typeof(string[]))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> Open([FromBody] OpenDialogContext context)
    {
        var result = await Dialogs.Open(context);
        return Ok(result);
    }

    [HttpPost("savedialog")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> Save([FromBody] SaveDialogContext context)
    {
        var result = await Dialogs.Save(context);
        return Ok(result);
    }

    [HttpPost("openlogpath")]
    [ProducesResponseType(200)]
    [ProducesResponseType(404, Type = typeof(ProblemDetails))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> OpenLogPath(OpenLogPathContext context)
    {
        // The requested type selects which log folder the settings service returns; the folder
        // path itself is not supplied by the caller.
        var logPath = await _settingsService.GetLogPathAsync(context.Type);
        // Directory.Exists also returns false for null, empty or inaccessible paths, so those
        // cases end in the 404 before any native call.
        if (!Directory.Exists(logPath))
        {
            Logger.Error("Could not open specified directory for path type {PathType}, it is not a valid directory. `{DirectoryPath}`", context.Type, logPath);
            return this.ProblemNotFound(Resources.NotValidDirectory);
        }

        await NativeAppExecutor.OpenPathAsync(logPath);

        return Ok();
    }

    [HttpPost("openpath")]
    [ProducesResponseType(200)]
    [ProducesResponseType(404, Type = typeof(ProblemDetails))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> OpenPath([FromBody] string pathToOpen)
    {
        // Here the folder comes straight from the JSON string body. A path that names a file
        // rather than a folder also fails this check and gets the 404.
        if (!Directory.Exists(pathToOpen))
        {
            Logger.Error("Could not open specified directory, it is not a valid directory. `{DirectoryPath}`", pathToOpen);
            return this.ProblemNotFound(Resources.NotValidDirectory);
        }

        await NativeAppExecutor.OpenPathAsync(pathToOpen);

        return Ok();
    }

    [HttpGet("openprivacypolicywindow")]
    [ProducesResponseType(200)]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> OpenPrivacyPolicyWindow()
    {
        await Dialogs.OpenPrivacyPolicyWindow();
        return Ok();
    }
}
