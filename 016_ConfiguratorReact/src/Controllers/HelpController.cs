/*
 * Serves help text for a single parameter or for a named block of a configuration. Both actions
 * ask the help service for a string. A service failure is answered with a not-found problem.
 * Otherwise the string is returned unchanged as a JSON-typed body.
 */
using Configurator.Core.Services;
using ConfiguratorReact.ExtensionMethods;
using ConfiguratorReact.Middleware;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Net.Http.Headers;

namespace ConfiguratorReact.Controllers;

[Authorize]
[ApiController]
[Route("api/{lang}/help")]
[MiddlewareFilter(typeof(RequestLocalizationPipeline))]
public class HelpController : ControllerBase
{
    private readonly HelpService _tooltipService;
    /// <summary>
    /// The header is created once per controller instance. The UTF-8 charset is included so clients
    /// decode the body as UTF-8.
    /// </summary>
    private readonly MediaTypeHeaderValue JsonMediaTypeHeader = new ("application/json") { Charset = System.Text.Encoding.UTF8.WebName };

    public HelpController(HelpService tooltipService)
    {
        _tooltipService = tooltipService;
    }

    /// <summary>
    /// The :int constraints mean non-numeric ids don't match this route at all, so such requests
    /// never reach the action.
    /// </summary>
    [HttpGet("getparameterhelp/{configurationId:int}/{parameterId:int}")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(404, Type = typeof(ProblemDetails))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> GetParameterHelp(int configurationId, int parameterId)
    {
        var result = await _tooltipService.GetParameterHelpAsync(configurationId, parameterId);
        if (result.IsFailure)
        {
            return this.ProblemNotFound(result.Error);
        }

        // Content writes the string as-is instead of serializing it, so text that is already JSON
        // isn't wrapped in quotes a second time.
        return Content(result.Value, JsonMediaTypeHeader);

    }

    [HttpGet("getblockhelp/{configurationId:int}/{blockName}")]
    [ProducesResponseType(200, Type = typeof(string))]
    [ProducesResponseType(404, Type = typeof(ProblemDetails))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> GetBlockHelp(int configurationId, string blockName)
    {
        var result = await _tooltipService.GetBlockHelpAsync(configurationId, blockName);
        if (result.IsFailure)
        {
            return this.ProblemNotFound(result.Error);
        }
        
        return Content(result.Value, JsonMediaTypeHeader);
    }
}
