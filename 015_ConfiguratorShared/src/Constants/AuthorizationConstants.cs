/*
 * Holds the claim type string used to find a session id claim.
 */
namespace Configurator.Shared.Constants
{
    public static class AuthorizationConstants
    {
        public const string SessionIdClaimType = "SessionId";
    }
}
