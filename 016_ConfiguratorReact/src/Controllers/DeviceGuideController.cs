/*
 * Serves and updates the per-configuration device guide held by the data service. The GET action
 * loads the guide, refreshes it from the configuration's current parameter contexts and returns it
 * without writing it back. The completion action loads the guide, marks one step and persists the
 * whole guide. Both return a not-found problem when no guide exists for the configuration id.
 */
using Configurator.Data;
using Configurator.ParameterEditor.Helpers;
using Configurator.Shared.Web;
using ConfiguratorReact.ExtensionMethods;
using ConfiguratorReact.Middleware;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace ConfiguratorReact.Controllers;

[Authorize]
[ApiController]
[Route("api/{lang}/deviceguide")]
[MiddlewareFilter(typeof(RequestLocalizationPipeline))]
public class DeviceGuideController : ControllerBase
{
    private readonly IDataService _dataService;
    private readonly IDeviceGuideUpdater _deviceGuideUpdater;

    public DeviceGuideController(IDataService dataService, IDeviceGuideUpdater deviceGuideUpdater)
    {
        _dataService = dataService;
        _deviceGuideUpdater = deviceGuideUpdater;
    }

    [HttpGet]
    [ProducesResponseType(200, Type = typeof(Configurator.LayoutModels.DeviceGuide.DeviceGuide))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> DeviceGuide(int configurationId)
    {
            // configurationId is bound from the query string, since the route has no placeholder
            // for it.
            var deviceGuide = await _dataService.GetDeviceGuideAsync(configurationId);

            if (deviceGuide is null)
            {
                return this.ProblemNotFound("Object not found");
            }

            // The parameter steps follow the values the configuration holds now.
            _deviceGuideUpdater.Update(deviceGuide, await _dataService.GetParameterContextsAsync(configurationId));
            return Ok(deviceGuide);
    }
    
    [HttpPost("setascompleted")]
    [ProducesResponseType(200)]
    [ProducesResponseType(404, Type = typeof(ProblemDetails))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> SetAsCompleted(int configurationId, int indexOfItem)
    {
        var deviceGuide = await _dataService.GetDeviceGuideAsync(configurationId);

        if (deviceGuide is null)
        {
            return this.ProblemNotFound("Object not found");
        }

        // The step is marked on the loaded guide object. Only the save that follows makes the
        // change last across requests.
        _deviceGuideUpdater.SetStepAsCompleted(deviceGuide, indexOfItem);
        await _dataService.SetDeviceGuideAsync(deviceGuide);
        
        return Ok();
    }
}
