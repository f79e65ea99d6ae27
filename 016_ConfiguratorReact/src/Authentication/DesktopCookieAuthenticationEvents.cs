/*
 * Replaces the cookie handler's browser redirects with a plain-text 401 response, and on every
 * cookie validation points the data service at the Guid.Empty session id. If the service finds no
 * session for that id, one is created. Because validation always selects the same empty id, every
 * request validated here uses one session id.
 */
using System.Net.Mime;
using Configurator.Data;
using Configurator.StaticResources;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;

namespace ConfiguratorReact.Authentication;

public class DesktopCookieAuthenticationEvents : CookieAuthenticationEvents
{
    private readonly IDataService _dataService;

    public DesktopCookieAuthenticationEvents(IDataService dataService)
    {
        _dataService = dataService;
    }
    
    public override Task RedirectToLogin(RedirectContext<CookieAuthenticationOptions> context)
    {
        return ReturnUnauthorized(context);
    }

    public override Task RedirectToAccessDenied(RedirectContext<CookieAuthenticationOptions> context)
    {
        return ReturnUnauthorized(context);
    }

    /// <summary>
    /// Clearing first discards any headers or body already set, so the client receives only the 401
    /// status and the plain-text message.
    /// </summary>
    private static Task ReturnUnauthorized(RedirectContext<CookieAuthenticationOptions> context)
    {
        context.Response.Clear();
        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
        context.Response.ContentType = MediaTypeNames.Text.Plain;
        return context.Response.WriteAsync(Resources.UnauthorizedSessionCookieNotFound);
    }
    
    public override async Task ValidatePrincipal(CookieValidatePrincipalContext context)
    {
        _dataService.SetSessionId(Guid.Empty);
        if (await _dataService.GetSessionAsync() == null)
        {
            await _dataService.CreateSessionAsync(Guid.Empty);
        }
    }
}
