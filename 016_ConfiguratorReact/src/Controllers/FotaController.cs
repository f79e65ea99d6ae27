/*
 * Returns the list of vehicle makes fetched from the Fota client, or a bad-request problem
 * carrying the client's error together with a localized failure message.
 */
using Configurator.Core.ServiceClients;
using Configurator.Shared.Models.UIWidgets;
using Configurator.StaticResources;
using ConfiguratorReact.ExtensionMethods;
using ConfiguratorReact.Middleware;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace ConfiguratorReact.Controllers;

[Authorize]
[ApiController]
[MiddlewareFilter(typeof(RequestLocalizationPipeline))]
[Route("api/{lang}/fota")]
public class FotaController : ControllerBase
{
    private readonly FotaClient _fotaClient;

    public FotaController(FotaClient fotaClient)
    {
        _fotaClient = fotaClient;
    }

    [HttpGet("vehicles")]
    [ProducesResponseType(200, Type = typeof(IList<VehicleMake>))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> GetVehicles(CancellationToken cancellationToken)
    {
        var vehicleResult = await _fotaClient.GetVehiclesAsync(cancellationToken);

        if (vehicleResult.IsFailure)
        {
            return this.ProblemBadRequest(vehicleResult.Error, Resources.FailedToGetVehicleListFromFota);
        }

        // ToList materializes the result into a list, matching the IList of VehicleMake declared
        // for 200 responses.
        return Ok(vehicleResult.Value.ToList());
    }
}
