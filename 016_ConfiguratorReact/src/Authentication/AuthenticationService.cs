/*
 * Signs a client into cookie authentication after checking a token and links the sign-in to a
 * session record kept by the data service. AuthenticateAsync is a fixed template: a synchronous
 * pre-check, a per-client session id from the subclass, creation of that session if the data
 * service has none, then the subclass's token validation, whose returned time becomes the cookie
 * expiry. The session is created before token validation, so it stays in place even when
 * validation then fails. The desktop subclass accepts any token, gives every caller the same id
 * and always grants one year.
 */
using Configurator.Data;
using Configurator.Shared.Web;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Http;
using Configurator.StaticResources;
using System.Security.Claims;

namespace ConfiguratorReact.Authentication
{
    public abstract class BaseAuthenticationService : IAuthenticationService
    {
        /// <summary>
        /// Stateful: SetSessionId selects the session that the following GetSessionAsync and
        /// CreateSessionAsync calls act on, so the id must be set first.
        /// </summary>
        private readonly IDataService _dataService;

        protected BaseAuthenticationService(IDataService dataService)
        {
            _dataService = dataService;
        }

        /// <inheritdoc />
        public async Task<Result> AuthenticateAsync(HttpContext httpContext, string token, CancellationToken cancellationToken)
        {
            // no await calling because no real validation is made. That means no new Http request
            var res = PreValidateToken(token);
            // Fails before any session or cookie work is done.
            if (res.IsFailure)
            {
                return Result.Fail(res.Error, res.ErrorTitle);
            }

            var sessionId = GenerateGuid(httpContext);
            cancellationToken.ThrowIfCancellationRequested();

            // create new session into DB for new user
            _dataService.SetSessionId(sessionId);
            // Creates the session only if it is missing, so a repeated sign-in with the same id
            // reuses the existing session.
            if(await _dataService.GetSessionAsync() == null)
            {
                await _dataService.CreateSessionAsync(sessionId);
            }

            var tokenResult = await ValidateTokenAsync(token, cancellationToken);
            if (tokenResult.IsFailure)
            {
                return Result.Fail(tokenResult.Error, tokenResult.ErrorTitle);
            }

            cancellationToken.ThrowIfCancellationRequested();

            // The session id is the only claim the cookie carries.
            var claims = new List<Claim>
            {
                new("SessionId", sessionId.ToString())
            };

            var identity = new ClaimsIdentity(claims, CookieAuthenticationDefaults.AuthenticationScheme);

            // The expiry comes from ValidateTokenAsync; for the desktop subclass that is the
            // current time plus one year.
            var authProperties = new AuthenticationProperties
            {
                AllowRefresh = true,
                ExpiresUtc = tokenResult.Value,
                IsPersistent = true // Always persistent, maintain across restarts
            };

            await httpContext.SignInAsync(CookieAuthenticationDefaults.AuthenticationScheme, new ClaimsPrincipal(identity), authProperties);

            return Result.Ok();
        }

        /// <summary>
        /// By default, a null, empty or whitespace token fails with the NoFotaToken message.
        /// </summary>
        protected virtual Result PreValidateToken(string token)
        {
            if (string.IsNullOrWhiteSpace(token))
            {
                return Result.Fail(Resources.NoFotaToken);
            }

            return Result.Ok();
        }

        /// <summary>
        /// This returned value is used in <see cref="IAuthenticationService.AuthenticateAsync"/>
        /// This method should not returns same session ID for multiple clients to avoid sharing same session with multiple users.
        /// <br />
        /// In desktop version, the guid is <see cref="Guid.Empty"/>.
        /// </summary>
        protected abstract Guid GenerateGuid(HttpContext context);
        /// <summary>
        /// On success, returns the absolute time at which the sign-in cookie should expire.
        /// </summary>
        protected abstract Task<Result<DateTimeOffset>> ValidateTokenAsync(string token, CancellationToken cancellationToken);
    }

    public class DesktopAuthenticationService : BaseAuthenticationService
    {
        public DesktopAuthenticationService(IDataService dataService) : base(dataService)
        {
        }

        /// <summary>
        /// Skips the empty-token check, so any token, including an empty one, passes.
        /// </summary>
        protected override Result PreValidateToken(string token)
        {
            return Result.Ok();
        }

        /// <summary>
        /// Every desktop caller gets Guid.Empty, so all of them share one session.
        /// </summary>
        protected override Guid GenerateGuid(HttpContext context)
        {
            return Guid.Empty;
        }

        protected override Task<Result<DateTimeOffset>> ValidateTokenAsync(string token, CancellationToken cancellationToken)
        {
            return Task.FromResult(Result.Ok(DateTimeOffset.UtcNow.AddYears(1)));
        }
    }
}
