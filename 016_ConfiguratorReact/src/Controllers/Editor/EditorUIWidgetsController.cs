/*
 * Reports the current state of an editor UI widget, chosen by widget type. Only the CAN bus
 * configuration header is handled: its status is read from the device through the device service
 * and turned into a widget state built with the caller's uid. Any other widget type is answered
 * with a 400.
 */
using Configurator.Core.Services;
using ConfiguratorReact.ExtensionMethods;
using ConfiguratorReact.Middleware;
using Configurator.Shared.Device;
using Configurator.Shared.Models.DeviceStatus;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Models.UIWidgets;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using EnsureThat;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace ConfiguratorReact.Controllers.Editor;

[Authorize]
[ApiController]
[Route("api/{lang}/editor/{configurationId}/uiwidgets")]
[MiddlewareFilter(typeof(RequestLocalizationPipeline))]
public class EditorUIWidgetsController : ControllerBase
{
    private readonly DeviceService _deviceService;

    public EditorUIWidgetsController(DeviceService deviceService)
    {
        // EnsureArg throws if no DeviceService is supplied, so the controller cannot be built
        // without one.
        _deviceService = EnsureArg.IsNotNull(deviceService);
    }

    [HttpGet("state")]
    [ProducesResponseType(200, Type = typeof(UIWidgetState))]
    [ProducesResponseType(400, Type = typeof(ProblemDetails))]
    public async Task<IActionResult> UpdateAsync(
        UIWidgetType type,
        string uid,
        CancellationToken ct)
    {
        switch (type)
        {
            case UIWidgetType.CanbusConfigurationHeader:
                Result<CanConfigStatus> statusResult = await _deviceService.ReadCanConfigStatusAsync(ct);

                if (statusResult.IsFailure)
                {
                    return this.ProblemBadRequest(statusResult.Error);
                }

                // The uid from the query is passed in together with the status that was read when
                // the widget state is built.
                var canConfigurationUIWidgetState = CanConfigurationUIWidgetState.FromCanConfigStatus(uid, statusResult.Value);
                
                return Ok(canConfigurationUIWidgetState);
            default:
                // Unhandled types get a 400 whose message is the localized resource format string
                // filled with the type value.
                return this.ProblemBadRequest(string.Format(Resources.UnknownWidgetTypeFmt0, type));
        }
    }
}
