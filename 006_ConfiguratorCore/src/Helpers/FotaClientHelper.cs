/*
 * Turns an unsuccessful HTTP response into a localized error message and logs the details. A
 * successful response yields null. For a failure, the body is read and logged along with the
 * request method, the URI and the status code. The status code is then mapped to a resource
 * string.
 */
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Configurator.StaticResources;
using NLog;

namespace Configurator.Core.Helpers;

internal static class FotaClientHelper
{
    internal static async Task<string> GetUnsuccessfulResponseMessageAsync(HttpResponseMessage response,
        CancellationToken ct, ILogger logger = null)
    {
        if (response.IsSuccessStatusCode)
        {
            return null;
        }

        // When the caller passes no logger, this class's own logger is used.
        logger ??= LogManager.GetCurrentClassLogger();

        // The response body is read only for failures, and only so it can go into the log.
        string content = await response.Content.ReadAsStringAsync(ct);

        logger.Error(
            $"{response.RequestMessage?.Method} request to {response.RequestMessage?.RequestUri} responded with error code {response.StatusCode} and content: {content}");

        return GetErrorMessageByHttpStatusCode(response.StatusCode);
    }

    private static string GetErrorMessageByHttpStatusCode(HttpStatusCode statusCode)
    {
        string message;

        // Codes 400, 401, 403 and 404 have their own messages. Any other 4xx gets the generic text
        // plus the enum name; 409 gives "…: Conflict".
        if ((int)statusCode >= 400 && (int)statusCode < 500)
        {
            message = statusCode switch
            {
                HttpStatusCode.BadRequest => Resources.InvalidParameterValuesProvided,
                HttpStatusCode.Unauthorized => Resources.InvalidFotaToken,
                HttpStatusCode.Forbidden => Resources.NoAccessToResource,
                HttpStatusCode.NotFound => Resources.ResourceNotFound,
                _ => $"{Resources.ErrorUnexpected}: {statusCode}"
            };
        }
        else if ((int)statusCode >= 500)
        {
            message = Resources.FotaWebIssues;
        }
        else
        {
            // A non-success code below 400, such as 304, also returns null. Callers therefore get
            // null both for success and for these codes.
            message = null;
        }

        return message;
    }
}
