/*
 * Exposes the update service to the front end behind authorization and the DesktopApplication
 * feature gate. One POST starts a background download, another restarts into the installer, and a
 * GET returns the release notes the service currently holds.
 */
using Configurator.Core.Services.AutoUpdate;
using Configurator.Shared.Models.FELayout;
using Configurator.StaticResources;
using ConfiguratorReact.ExtensionMethods;
using ConfiguratorReact.Middleware;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.FeatureManagement.Mvc;

namespace ConfiguratorReact.Controllers;

[Authorize]
[ApiController]
[Route("api/{lang}/autoupdate")]
[MiddlewareFilter(typeof(RequestLocalizationPipeline))]
[FeatureGate("DesktopApplication")]
public class AutoUpdateController : ControllerBase
{
    private readonly IDralavoUpdaterService _dralavoUpdater;

    public AutoUpdateController(IDralavoUpdaterService dralavoUpdater)
    {
        _dralavoUpdater = dralavoUpdater;
    }

    [HttpPost("startdownloading")]
    [ProducesResponseType(200)]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public IActionResult StartDownloading()
    {
        // A download is refused with a localized bad request unless an update has been reported
        // available.
        if (!_dralavoUpdater.IsUpdateAvailable())
        {
            return this.ProblemBadRequest(Resources.UpdateNotAvailable);
        }

        _dralavoUpdater.StartDownloadingUpdate();
        return Ok();
    }

    [HttpPost("restartandinstall")]
    [ProducesResponseType(200)]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public IActionResult RestartAndInstall()
    {
        // Returns 200 even when no update is available, because the service then does nothing.
        _dralavoUpdater.RestartAndInstall();
        return Ok();
    }

    [HttpGet("releasenotes")]
    [ProducesResponseType(200, Type = typeof(IEnumerable<FEParagraph>))]
    public IActionResult GetReleaseNotes()
    {
        return Ok(_dralavoUpdater.GetReleaseNotes());
    }
}
