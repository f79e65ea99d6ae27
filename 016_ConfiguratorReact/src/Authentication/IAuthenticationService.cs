/*
 * Contract for authenticating a request with a token string, returning a Result and honouring
 * cancellation.
 */
using System.Threading;
using System.Threading.Tasks;
using Configurator.Shared.Web;
using Microsoft.AspNetCore.Http;

namespace ConfiguratorReact.Authentication
{
    public interface IAuthenticationService
    {
        Task<Result> AuthenticateAsync(HttpContext httpContext, string token, CancellationToken cancellationToken);
    }
}
