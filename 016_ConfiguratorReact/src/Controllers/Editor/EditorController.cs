/*
 * Backs the main configuration editor. It builds a layout from an uploaded configuration file or
 * from an offline load request, serves menu items, frames and geozones from the stored layout,
 * writes a configuration to a file and translates dynamic localization keys. Layout loads and menu
 * item reads are timed in request monitor spans. For menu items and frames, the DesktopApplication
 * feature flag decides whether a dynamic job is started for the returned element. Menu items also
 * pass through layout management before they are returned. Failed reads of stored elements map to
 * 404, and other failures map to 400.
 */
using Configurator.Core.Helpers;
using Configurator.Core.LayoutModification;
using Configurator.Core.Services;
using Configurator.LayoutModels;
using Configurator.LayoutModels.Localization;
using ConfiguratorReact.ExtensionMethods;
using ConfiguratorReact.Middleware;
using static ConfiguratorReact.Settings.Constants;
using Configurator.Shared.Device;
using Configurator.Shared.Models;
using Configurator.Shared.Models.ApiRequest;
using Configurator.Shared.Models.Geofencing;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Models.LayoutModel.Geofence;
using Configurator.Shared.Monitoring;
using Configurator.Shared.Web;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.FeatureManagement;
using MenuItem = Configurator.Shared.Models.LayoutModel.MenuItem;

namespace ConfiguratorReact.Controllers.Editor;

[Authorize]
[ApiController]
[Route("api/{lang}/editor")]
[MiddlewareFilter(typeof(RequestLocalizationPipeline))]
public class EditorController : ControllerBase
{
    private readonly LayoutGenerationService _layoutGenerationService;
    private readonly ConfigurationService _configurationService;
    private readonly DynamicJobsService _dynamicJobsService;
    private readonly LayoutRepositoryService _layoutRepositoryService;
    private readonly IRequestMonitor _monitor;
    private readonly IFeatureManager _featureManager;
    private readonly ILayoutManagement _layoutManagement;

    public EditorController(
        LayoutGenerationService layoutGenerationService,
        ConfigurationService configurationService,
        DynamicJobsService dynamicJobsService,
        LayoutRepositoryService layoutRepositoryService,
        IRequestMonitor monitor,
        IFeatureManager featureManager,
        ILayoutManagement layoutManagement)
    {
        _layoutGenerationService = layoutGenerationService;
        _configurationService = configurationService;
        _dynamicJobsService = dynamicJobsService;
        _layoutRepositoryService = layoutRepositoryService;
        _monitor = monitor;
        _featureManager = featureManager;
        _layoutManagement = layoutManagement;
    }

    [HttpPost("fromfile")]
    [ProducesResponseType(200, Type = typeof(GeneratedLayout))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> OpenConfigurationFromFile(
        bool returnWithParameters)
    {
        // The upload is read from the current request and must pass the form file check for the
        // configuration file extension. A failed check becomes a 400 before any stream is opened.
        Result<IFormFile> formFileResult = RequestHelpers.ValidateFormFile(Request, FileExtensions.Cfg);
        if (formFileResult.IsFailure)
        {
            return this.ProblemBadRequest(formFileResult.Error);
        }

        IFormFile formFile = formFileResult.Value;
        // The stream is declared at method scope with await using. That keeps it open for the
        // whole layout load and disposes it when the action returns.
        await using Stream formFileStream = formFile.OpenReadStream();

        Result<GeneratedLayout> layoutResponse;
        using (IRequestMonitorSpan span = _monitor.StartSpan("load_layout_from_file"))
        {
            // The stream, the file name and the returnWithParameters flag go to the layout
            // service; the last argument is fixed at 0 for uploads.
            layoutResponse = await _layoutGenerationService.LoadLayoutFromConfigurationStream(
                formFileStream,
                formFile.FileName,
                returnWithParameters,
                0);
            // Complete runs only after the load returns, so if the load throws, the span is
            // disposed without being marked complete.
            span.Complete();
        }


        return layoutResponse.IsFailure
            ? this.ProblemBadRequest(layoutResponse.Error)
            : Ok(layoutResponse.Value);
    }

    [HttpPost("offline")]
    [ProducesResponseType(200, Type = typeof(GeneratedLayout))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> LoadOfflineConfiguration([FromBody] LoadConfigurationRequest loadConfiguration)
    {
        Result<GeneratedLayout> response;

        using (IRequestMonitorSpan span = _monitor.StartSpan("load_offline_layout"))
        {
            // The layout is built from the request body alone; the second argument is passed as
            // null.
            response = await _layoutGenerationService.CreateLayoutByConfigurationRequest(loadConfiguration, null);
            span.Complete();
        }

        return response.IsFailure
            ? this.ProblemBadRequest(response.Error)
            : Ok(response.Value);
    }

    [HttpGet("menuitem/{id}")]
    [ProducesResponseType(200, Type = typeof(Configurator.Shared.Models.LayoutModel.MenuItem))]
    [ProducesResponseType(404, Type = typeof(ProblemDetails))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> GetMenuItem(
        int id,
        int configurationId,
        int frameIndex = -1)
    {
        bool isDesktop = await _featureManager.IsEnabledAsync("DesktopApplication");

        Result<Configurator.Shared.Models.LayoutModel.MenuItem> response;
        using (IRequestMonitorSpan span = _monitor.StartSpan("get_menu_item"))
        {
            // frameIndex defaults to -1 when the query leaves it out, and it is passed unchanged
            // to the repository lookup.
            response = await _layoutRepositoryService.GetMenuItemFromDbAsync(configurationId, id, frameIndex);
            span.Complete();
        }

        if (response.IsFailure)
        {
            // A failed lookup is reported as 404 rather than 400, and it skips both the layout
            // update and the dynamic job.
            return this.ProblemNotFound(response.Error);
        }

        // The same MenuItem instance goes to layout management, then to the dynamic job, then to
        // Ok. Any change either call makes to it therefore shows up in the response.
        await _layoutManagement.UpdateLayoutElementAsync(
            configurationId,
            response.Value);

        // A dynamic job starts only when the DesktopApplication flag read at the top is enabled,
        // and this action does not await it.
        if (isDesktop)
        {
            _dynamicJobsService.RunDynamicJob(response.Value);
        }

        return Ok(response.Value);
    }

    [HttpGet("menuitem/{id}/frame/{frameIndex}")]
    [ProducesResponseType(200, Type = typeof(Frame))]
    [ProducesResponseType(404, Type = typeof(ProblemDetails))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> GetFrameItem(int id, int configurationId, int frameIndex)
    {
        bool isDesktop = await _featureManager.IsEnabledAsync("DesktopApplication");

        // Frames are fetched without a monitor span and without the layout management update that
        // menu items get; otherwise the flow matches GetMenuItem.
        Result<Frame> result = await _layoutRepositoryService.GetFrameItemFromDbAsync(configurationId, id, frameIndex);
        if (result.IsFailure)
        {
            return this.ProblemNotFound(result.Error);
        }

        if (isDesktop)
        {
            _dynamicJobsService.RunDynamicJob(result.Value);
        }

        return Ok(result.Value);
    }

    [HttpPost("{configurationId}/storetofile")]
    [ProducesResponseType(200)]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> StoreConfigurationToFile(int configurationId, [FromBody] StoreConfigurationRequest request)
    {
        // All save options come from the request body. Passing CancellationToken.None means a
        // client disconnect does not cancel the write.
        Result response = await _configurationService.StoreConfigurationToFileAsync(
            configurationId, request.Parameters,
            request.FilePath, request.ModifiedOnly, request.SkipPasswords,
            CancellationToken.None);

        return response.IsFailure
            ? this.ProblemBadRequest(response.Error)
            : Ok();
    }

    [HttpGet("geozone/{id}")]
    [ProducesResponseType(200, Type = typeof(ManualGeofence))]
    [ProducesResponseType(404, Type = typeof(ProblemDetails))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> GetGeozone(int id, int configurationId, bool remove)
    {
        // The remove flag from the query goes straight to the repository, together with the
        // configuration id and the geozone id.
        Result<ManualGeofence> response = await _layoutRepositoryService.GetGeozoneFromDbAsync(configurationId, id, remove);
        return response.IsFailure
            ? this.ProblemNotFound(response.Error)
            : Ok(response.Value);
    }

    [HttpGet("geofencetable")]
    [ProducesResponseType(200, Type = typeof(GeofenceTable))]
    [ProducesResponseType(404, Type = typeof(ProblemDetails))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> GetGeozoneTable(int id)
    {
        // The id is the only argument here; unlike the other geozone reads, no configurationId is
        // bound.
        Result<GeofenceTable> geofenceTableResult = await _layoutRepositoryService.GetGeofenceTable(id);

        return geofenceTableResult.IsFailure
            ? this.ProblemNotFound(geofenceTableResult.Error)
            : Ok(geofenceTableResult.Value);
    }

    [HttpGet("availablegeozone")]
    [ProducesResponseType(200, Type = typeof(ManualGeofence))]
    [ProducesResponseType(404, Type = typeof(ProblemDetails))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> GetFirstAvailableGeozone(int configurationId)
    {
        // Returns the repository's first available geozone for the configuration, and any
        // repository failure maps to 404.
        Result<ManualGeofence> response = await _layoutRepositoryService.GetAvailableGeozoneFromDbAsync(configurationId);
        return response.IsFailure
            ? this.ProblemNotFound(response.Error)
            : Ok(response.Value);
    }

    /// <summary>
    /// Translates the given dynamic localization keys for the configuration.
    /// </summary>
    [HttpPost("{configurationId}/translate")]
    [ProducesResponseType(200, Type = typeof(List<TranslatableName>))]
    public async Task<IActionResult> TranslateDynamicStrings(int configurationId, [FromBody] List<string> localizationKeys, [FromServices] LocalizerService localizerService)
    {
        // The localizer is injected into this action alone, and its result is always returned as a
        // 200, with no failure branch.
        var response = await localizerService.TranslateDynamicLocalizationsAsync(configurationId, localizationKeys);
        return Ok(response);
    }
}
