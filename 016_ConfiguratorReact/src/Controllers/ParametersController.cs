/*
 * Edits a configuration's parameters over HTTP: single and batch value updates, loading and
 * compatibility-checking an uploaded config file, importing a CSV into a list config, and listing
 * modified parameters. The configuration id always comes from the route, and every action
 * delegates to the parameter-editing service or the CSV service. Most failures become bad-request
 * problems; only the compatibility check also uses a conflict response. The two config-file
 * actions are gated to the desktop application. Each upload is validated against its expected
 * extension before a read stream is opened.
 */
using Configurator.Core.Helpers;
using Configurator.Core.Services;
using Configurator.ParameterEditor.Models.Response;
using Configurator.Shared.Configuration;
using Configurator.Shared.Web;
using ConfiguratorReact.ExtensionMethods;
using ConfiguratorReact.Middleware;
using ConfiguratorReact.Settings;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.FeatureManagement.Mvc;

namespace ConfiguratorReact.Controllers;

[Authorize]
[ApiController]
[Route("api/{lang}/editor/{configurationId}/parameters")]
[MiddlewareFilter(typeof(RequestLocalizationPipeline))]
public class ParametersController : ControllerBase
{
    private readonly ParametersEditingService _parametersEditingService;
    private readonly CsvOperationService _csvOperationService;

    public ParametersController(ParametersEditingService parametersEditingService, CsvOperationService csvOperationService)
    {
        _parametersEditingService = parametersEditingService;
        _csvOperationService = csvOperationService;
    }

    [HttpPost("update")]
    [ProducesResponseType(200, Type = typeof(DtResponse))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> Update(
        int configurationId,
        int parameterId,
        string value,
        [FromQuery] bool forceDependencyUpdate = false,
        CancellationToken cancellationToken = default)
    {
        // A missing value query parameter binds as null. It is replaced with an empty string so
        // the service always receives a non-null value; for example, update?parameterId=5 with no
        // value sends an empty value.
        value ??= string.Empty;

        var updateResult = await _parametersEditingService.UpdateParameterAsync(configurationId, parameterId, value, forceDependencyUpdate, false, cancellationToken);
        
        if (updateResult.IsFailure)
        {
            return this.ProblemBadRequest(updateResult.Error);
        }

        return Ok(updateResult.Value);
    }

    [HttpPost("batchUpdate")]
    [ProducesResponseType(200, Type = typeof(DtResponse))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> BatchUpdate(
        int configurationId,
        [FromBody] List<ParameterObject> parametersWithValues,
        CancellationToken cancellationToken,
        [FromQuery] bool includeAllFails = false,
        [FromQuery] bool tryToFix = false)
    {
        // The list comes from the JSON body, while both flags are optional query values that
        // default to false.
        var updateResult = await _parametersEditingService.UpdateParametersAsync(configurationId, parametersWithValues, includeAllFails, tryToFix, cancellationToken);
        
        if (updateResult.IsFailure)
        {
            return this.ProblemBadRequest(updateResult.Error);
        }

        return Ok(updateResult.Value);
    }

    [HttpPost("loadfrompath")]
    [FeatureGate(nameof(DynamicFeature.DesktopApplication))]
    [ProducesResponseType(200, Type = typeof(DtResponse))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> LoadFromFile(int configurationId)
    {
        // The upload is taken from the raw request rather than from a bound parameter. It is
        // checked against the Cfg extension constant before any stream is opened.
        var validation = RequestHelpers.ValidateFormFile(Request, Constants.FileExtensions.Cfg);
        if (validation.IsFailure)
        {
            return this.ProblemBadRequest(validation.Error);
        }

        var formFile = validation.Value;
        // await using keeps the stream open until the action returns, so the service must finish
        // reading it within the awaited call.
        await using var fileStream = formFile.OpenReadStream();

        var result = await _parametersEditingService.LoadParametersFromPath(configurationId, fileStream, formFile.FileName);
        return result.IsSuccess ? Ok(result.Value) : this.ProblemBadRequest(result.Error);
    }
    
    [HttpPost("checkfilecompatibility")]
    [FeatureGate(nameof(DynamicFeature.DesktopApplication))]
    [ProducesResponseType(200)]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    [ProducesResponseType(409, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> CheckConfigFileCompatibility(int configurationId)
    {
        var validation = RequestHelpers.ValidateFormFile(Request, Constants.FileExtensions.Cfg);
        if (validation.IsFailure)
        {
            return this.ProblemBadRequest(validation.Error);
        }

        var formFile = validation.Value;
        await using var fileStream = formFile.OpenReadStream();
        
        var result = await _parametersEditingService.CheckConfigFileCompatibility(configurationId, fileStream, formFile.FileName);
        
        // There are three outcomes. A failed result gives 400. A non-blank message gives 409 with
        // that message as the problem text. Null, empty or whitespace-only text, such as "  ",
        // counts as compatible and gives 200.
        if (result.IsFailure)
        {
            return this.ProblemBadRequest(result.Error);
        }
        else if (!string.IsNullOrWhiteSpace(result.Value))
        {
            return this.ProblemConflict(result.Value);
        }
        else
        {
            return Ok();
        }
    }

    [HttpPost("importcsvforlistconfig")]
    [ProducesResponseType(200, Type = typeof(IList<string>))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> ImportCsvForListConfig(int configurationId, string listConfigName, CancellationToken ct)
    {       
        // This uses the same upload check as the config-file actions, but against the CSV
        // extension constant and without the desktop gate.
        var validation = RequestHelpers.ValidateFormFile(Request, Constants.FileExtensions.Csv);
        if (validation.IsFailure)
        {
            return this.ProblemBadRequest(validation.Error);
        }

        var formFile = validation.Value;
        await using var formFileStream = formFile.OpenReadStream();

        var response = await _csvOperationService.LoadCsvForListConfigAsync(configurationId, listConfigName, formFileStream, ct);

        // ToActionResult turns the service response into the reply, so the status codes for this
        // action are decided there rather than here.
        return this.ToActionResult(response);
    }

    [HttpGet("resolveChanged")]
    [ProducesResponseType(200, Type = typeof(ModifiedParameters))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> ResolveModifiedParameters(int configurationId)
    {
        // There is no failure branch: whatever the service returns is sent as 200, matching the
        // ModifiedParameters type declared for that status.
        var result = await _parametersEditingService.GetModifiedParametersAsync(configurationId);

        return Ok(result);
    }
}
