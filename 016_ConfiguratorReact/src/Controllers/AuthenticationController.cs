/*
 * Serves an anonymous GET endpoint that passes the token and the current HTTP context to the
 * injected authentication service, then maps the outcome onto an HTTP response. Success gives an
 * empty 200, a failed result gives a bad-request problem carrying the service's error, and the
 * session-limit exception gives a service-unavailable problem with a localized message.
 */
using Microsoft.AspNetCore.Authorization;
using Ensure = EnsureThat.Ensure;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using Configurator.StaticResources;
using Configurator.Shared.Exceptions;
using Configurator.Shared.Models.Enums;
using ConfiguratorReact.Authentication;
using ConfiguratorReact.ExtensionMethods;
using ConfiguratorReact.Middleware;
using NLog;
using Microsoft.FeatureManagement.Mvc;

namespace ConfiguratorReact.Controllers
{
    [AllowAnonymous]
    [ApiController]
    [Route("api")]
    [MiddlewareFilter(typeof(RequestLocalizationPipeline))]
    public class AuthenticationController : ControllerBase
    {
        private static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();
        private readonly IAuthenticationService _authenticationService;

        public AuthenticationController(IAuthenticationService authenticationService)
        {
            _authenticationService = authenticationService;
        }

        [HttpGet("authenticate")]
        [ProducesResponseType(200, Type = typeof(IDictionary<string, bool>))]
        [ProducesResponseType(401, Type = typeof(ProblemDetails))]
        [ProducesResponseType(503, Type = typeof(ProblemDetails))]
        public async Task<IActionResult> Authenticate(string token, CancellationToken cancellationToken)
        {
            // Only the session-limit exception is caught here; any other exception from the
            // service propagates out of the action.
            try
            {
                var result = await _authenticationService.AuthenticateAsync(HttpContext, token, cancellationToken);
                // Failure arrives as a result value rather than an exception, so its error text
                // becomes the problem detail.
                if (result.IsFailure)
                {
                    return this.ProblemBadRequest(result.Error);
                }
            }
            catch (SessionsExceededMaximumException exception)
            {
                Logger.Error(exception, "Authentication failed because application exceeded maximum session allowance");
                return this.ProblemServiceUnavailable(Resources.MaximumNumberOfUsersHasBeenReached);
            }

            return Ok();
        }
    }
}
