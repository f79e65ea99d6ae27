using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using Configurator.Core.Helpers;
using Configurator.Core.Services;
using Configurator.Shared.Constants;
using Configurator.Shared.Models;
using Configurator.Shared.Models.UIWidgets;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using NLog;

namespace Configurator.Core.ServiceClients;

/// <summary>
/// Calls the FOTA web API through the named client whose base address the settings give, signed in
/// with the user's FOTA API key.
/// </summary>
public class FotaClient
{
    private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

    private readonly IHttpClientFactory _httpClientFactory;
    private readonly UserKeysService _userKeysService;

    public FotaClient(IHttpClientFactory httpClientFactory, UserKeysService userKeysService)
    {
        _httpClientFactory = httpClientFactory;
        _userKeysService = userKeysService;
    }

    public Task<Result<IEnumerable<VehicleMake>>> GetVehiclesAsync(CancellationToken ct) =>
        GetAsync<IEnumerable<VehicleMake>>("vehicles", ct);

    /// <summary>
    /// The CAN configuration file of the vehicle for the device, base64 encoded.
    /// </summary>
    public Task<Result<string>> GetCanConfigurationAsync(int vehicleId, string imei, string chipId, CancellationToken ct) =>
        GetAsync<string>($"vehicles/{vehicleId}/can-configuration?imei={Uri.EscapeDataString(imei ?? string.Empty)}&chipId={Uri.EscapeDataString(chipId ?? string.Empty)}", ct);

    /// <summary>
    /// A missing usable key fails before any request is sent. A non-success status gives the
    /// helper's message, and a JSON null body gives InvalidResponse. Only HTTP, JSON and
    /// unsupported-content errors become FotaWebIssues. Cancellation is not caught and reaches the
    /// caller.
    /// </summary>
    private async Task<Result<T>> GetAsync<T>(string requestUri, CancellationToken ct)
    {
        var key = _userKeysService.FindUsableKey(UserKeyType.FotaApiKey);
        if (key is null)
        {
            return Result.Fail<T>(Resources.NoFotaToken);
        }

        try
        {
            // The named client carries the base address, so requestUri is relative. Disposing a
            // factory client per call leaves its pooled handler in place.
            using var client = _httpClientFactory.CreateClient(ServiceClientNames.FotaWeb);
            using var request = new HttpRequestMessage(HttpMethod.Get, requestUri);
            // The key goes on each request rather than on the client, because the client is shared
            // by name and the key belongs to the current user.
            request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", key.Key);
            using var response = await client.SendAsync(request, ct);

            var error = await FotaClientHelper.GetUnsuccessfulResponseMessageAsync(response, ct, Logger);
            if (error != null)
            {
                return Result.Fail<T>(error);
            }

            // ReadFromJsonAsync yields null for a literal null body, which is treated as an
            // invalid response rather than as success.
            var value = await response.Content.ReadFromJsonAsync<T>(ct);
            return value is null ? Result.Fail<T>(Resources.InvalidResponse) : Result.Ok(value);
        }
        catch (Exception ex) when (ex is HttpRequestException or System.Text.Json.JsonException or NotSupportedException)
        {
            Logger.Error(ex, $"FOTA request `{requestUri}` failed");
            return Result.Fail<T>(Resources.FotaWebIssues);
        }
    }
}
