/*
 * Sends conditional GET requests for cloud resources and wraps each outcome in a Result.
 * CreateHttpRequest adds If-None-Match when an ETag is known. Replies then split three ways: Not
 * Modified becomes a success with no new content, any other non-success status becomes a failure
 * naming the URI and the status, and a success returns the content. Network errors and
 * cancellation are not caught here and reach the caller.
 */
using System.Net.Http.Headers;
using System.Text.Json;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using NLog;

namespace Configurator.Shared.Publishing;

public class CloudResourcesDownloader
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// Protected so subclasses send through the same client; the relative request paths depend on
    /// its base address.
    /// </summary>
    protected readonly HttpClient _httpClient;

    public CloudResourcesDownloader(HttpClient httpClient)
    {
        _httpClient = httpClient;
    }

    /// <summary>
    /// Tries to download configuration file from cloud
    /// </summary>
    /// <param name="resourcePath">Configuration location/path in the cloud</param>
    public async Task<Result<ETaggableStream>> DownloadFileStreamAsync(string resourcePath, string? localETag, CancellationToken ct)
    {
        var requestMessage = CreateHttpRequest(resourcePath, localETag);
        var configurationResponse = await _httpClient.SendAsync(requestMessage, ct);

        if (!configurationResponse.IsSuccessStatusCode)
        {
            if (configurationResponse.StatusCode == System.Net.HttpStatusCode.NotModified)
            {
                Logger.Info($"{resourcePath} request responded with `Not Modified`, already have the latest version");
                // A null Stream signals that the cached copy is current. The ETag comes from the
                // reply and is null if the server sends none.
                return Result.Ok(new ETaggableStream(Stream: null, configurationResponse.Headers.ETag?.Tag));
            }

            return Result.Fail<ETaggableStream>(
                string.Format(
                    Resources.FailedToGetResourceAtGotResponseFmt1,
                    requestMessage.RequestUri,
                    configurationResponse.StatusCode
                )
            );
        }

        return Result.Ok(
            new ETaggableStream(
                Stream: await configurationResponse.Content.ReadAsStreamAsync(ct),
                configurationResponse.Headers.ETag?.Tag
            )
        );
    }

    /// <summary>
    /// Tries to get manifest.json from cloud and parse it
    /// </summary>
    public async Task<Result<TLocalManifest>> GetRemoteJsonManifestAsync<TRemoteManifest, TLocalManifest>(
        string resourcePath,
        string? eTag,
        Func<string, string?, TLocalManifest> createNotModifiedResponseManifestFn,
        Func<string, HttpResponseHeaders, TRemoteManifest, TLocalManifest> alterModifiedResponseManifestFn,
        CancellationToken ct
    )
    {
        var requestMessage = CreateHttpRequest(resourcePath, eTag);
        var manifestResponse = await _httpClient.SendAsync(requestMessage, ct);

        if (!manifestResponse.IsSuccessStatusCode)
        {
            if (manifestResponse.StatusCode == System.Net.HttpStatusCode.NotModified)
            {
                Logger.Info($"{resourcePath} request responded with `Not Modified`, already have the latest version");
                // Hands the request's own ETag, not one from the reply, to the callback that
                // builds the local manifest.
                return Result.Ok(createNotModifiedResponseManifestFn(resourcePath, eTag));
            }

            return Result.Fail<TLocalManifest>(
                string.Format(
                    Resources.FailedToGetManifestJsonAtGotResponseFmt1,
                    requestMessage.RequestUri,
                    manifestResponse.StatusCode
                )
            );
        }

        // Deserializes the body as TRemoteManifest, then lets the callback combine it with the
        // response headers into TLocalManifest.
        var remoteManifest = await ParseJsonManifestAsync<TRemoteManifest>(await manifestResponse.Content.ReadAsStreamAsync(ct), ct);
        return Result.Ok(alterModifiedResponseManifestFn(resourcePath, manifestResponse.Headers, remoteManifest));
    }

    protected static async Task<TManifest> ParseJsonManifestAsync<TManifest>(Stream responseContentStream, CancellationToken cancellationToken)
    {
        // PublishingSettings.JsonOptions expects camelCase JSON names and skips comments.
        var remoteManifest = await JsonSerializer.DeserializeAsync<TManifest>(
            responseContentStream,
            options: PublishingSettings.JsonOptions,
            cancellationToken
        );

        return remoteManifest;
    }

    protected static HttpRequestMessage CreateHttpRequest(string resourcePath, string? eTag)
    {
        var requestMessage = new HttpRequestMessage(HttpMethod.Get, resourcePath);

        // A null, empty or whitespace ETag adds no header, so the first download of a resource is
        // unconditional.
        if (!string.IsNullOrWhiteSpace(eTag))
        {
            Logger.Trace("Found an ETag, adding it to the request");
            // Parse expects the quoted entity-tag form and throws FormatException otherwise, so a
            // stored ETag must keep its quotes, as the response header's Tag provides them.
            var entityTagHeaderValue = EntityTagHeaderValue.Parse(eTag);
            requestMessage.Headers.IfNoneMatch.Add(entityTagHeaderValue);
        }

        return requestMessage;
    }
}
