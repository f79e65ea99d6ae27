/*
 * Lists the languages the app offers, passing the current state of the ShowDebugOptions feature
 * flag to the language service as part of the query.
 */
using Configurator.Core.Services;
using Configurator.Shared.Configuration;
using Localization.Models;
using ConfiguratorReact.Middleware;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace ConfiguratorReact.Controllers;

[Authorize]
[ApiController]
[Route("api/languages")]
public class LanguageController : ControllerBase
{
    private readonly LocalizerService _languageService;
    private readonly IDynamicFeaturesChecker _dynamicFeaturesChecker;

    public LanguageController(
        LocalizerService languageService,
        IDynamicFeaturesChecker dynamicFeaturesChecker)
    {
        _languageService = languageService;
        _dynamicFeaturesChecker = dynamicFeaturesChecker;
    }
    
    [HttpGet]
    [ProducesResponseType(200, Type = typeof(IList<LanguageInfo>))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public IActionResult GetAvailableLanguages()
    {
        var showDebugOptions = _dynamicFeaturesChecker.HasFeatureFlag(DynamicFeature.ShowDebugOptions);

        var availableLanguages = _languageService.GetAvailableLanguages(showDebugOptions);
        return Ok(availableLanguages);
    }
}
