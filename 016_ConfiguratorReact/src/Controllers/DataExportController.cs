/*
 * Exposes desktop-only HTTP endpoints that hand data-export and capture work to the injected
 * export service and turn each result into an HTTP reply. Every action calls one service method
 * and returns 200 on success. On failure it sends the result's error back as a problem response.
 * The controller holds no state besides the readonly service reference.
 */
using Configurator.Core.Services;
using Configurator.Shared.Configuration;
using Configurator.Shared.Web;
using ConfiguratorReact.ExtensionMethods;
using ConfiguratorReact.Middleware;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.FeatureManagement.Mvc;

namespace ConfiguratorReact.Controllers;

/// <summary>
/// The class-level feature gate rejects requests to all four endpoints unless the
/// desktop-application flag is on, and the lang segment feeds the localization pipeline filter.
/// </summary>
[FeatureGate(nameof(DynamicFeature.DesktopApplication))]
[Authorize]
[ApiController]
[Route("api/{lang}/dataexport")]
[MiddlewareFilter(typeof(RequestLocalizationPipeline))]
public class DataExportController : ControllerBase
{
    private readonly DataExportService _dataExportService;

    public DataExportController(DataExportService dataExportService)
    {
        _dataExportService = dataExportService;
    }

    [HttpPost("status")]
    [ProducesResponseType(200)]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public IActionResult Status([FromBody] string path)
    {
        // The path arrives as a raw JSON string in the request body, not as a form or query value.
        var exportResult = _dataExportService.ExportStatuses(path);
        if (exportResult.IsSuccess)
        {
            return Ok();
        }

        return this.ProblemBadRequest(exportResult.Error);
    }

    [HttpGet("capturelog")]
    [ProducesResponseType(200)]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> CaptureLogs(CancellationToken ct)
    {
        var response = await _dataExportService.CaptureLogs(ct);

        if (response.IsSuccess)
        {
            return Ok();
        }

        return this.ProblemBadRequest(response.Error);
    }

    [HttpGet("captureacc")]
    [ProducesResponseType(200)]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> CaptureAcc()
    {
        var response = await _dataExportService.CaptureAccelerometer();

        if (response.IsSuccess)
        {
            return Ok();
        }

        return this.ProblemBadRequest(response.Error);
    }

    /// <summary>
    /// The remove flag is a route segment, so a call looks like readrecords/true. Text that isn't a
    /// boolean fails model binding and never reaches the service.
    /// </summary>
    [HttpGet("readrecords/{remove}")]
    [ProducesResponseType(200)]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    [ProducesResponseType(404, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> ReadRecords([FromRoute] bool remove, CancellationToken ct)
    {
        var response = await _dataExportService.ReadRecords(remove, ct);

        if (response.IsSuccess)
        {
            return Ok(response.Value);
        }

        // Unlike the other actions, a failure here is sent as a 404 that carries the service's own
        // error title, rather than going through the bad-request helper.
        return Problem(response.Error, statusCode: 404, title: response.ErrorTitle);
    }
}
