/*
 * Builds cloud paths for platform configurations, experimental configurations and their manifests,
 * then passes them to the base downloader. The paths are relative, so they resolve against the
 * HttpClient base address; experimental paths start with '../' to step one segment above it. A Not
 * Modified reply becomes an empty manifest that holds only the local ETag, and a fresh reply
 * becomes the parsed manifest tagged with the response ETag.
 */
using System.Net.Http.Headers;
using Configurator.Shared.Models;
using Configurator.Shared.Web;

namespace Configurator.Shared.Publishing;

public class CloudConfigurationDownloader : CloudResourcesDownloader
{
    public CloudConfigurationDownloader(HttpClient httpClient) : base(httpClient) { }

    public Task<Result<ETaggableStream>> DownloadConfigurationAsync(
        string familyName,
        string location,
        string? localETag,
        CancellationToken ct
    )
    {
        var resourcePath = $"configurations/{familyName}/{location}";
        return DownloadFileStreamAsync(resourcePath, localETag, ct);
    }

    /// <summary>
    /// Sends no ETag, so every call downloads the full file and never gets Not Modified.
    /// </summary>
    public Task<Result<ETaggableStream>> DownloadExperimentalConfigurationAsync(
        string guid,
        string location,
        CancellationToken ct
    ) { return DownloadFileStreamAsync($"../experimental/{guid}/{location}", localETag: null, ct); }

    /// <summary>
    /// Tries to get manifest.json from cloud and parse it
    /// </summary>
    public Task<Result<ExperimentalConfigurationsManifest>> GetRemoteExperimentalManifestAsync(
        string guid,
        string? eTag,
        CancellationToken cancellationToken
    ) => GetRemoteManifestAsync<ExperimentalConfigurationsManifest>($"../experimental/{guid}/manifest.json", eTag, cancellationToken);

    /// <summary>
    /// Tries to get manifest.json from cloud and parse it
    /// </summary>
    public Task<Result<BaseManifest>> GetRemoteRootManifestAsync(string? eTag, CancellationToken cancellationToken)
        => GetRemoteManifestAsync<BaseManifest>(BaseManifest.ManifestFileName, eTag, cancellationToken);

    public Task<Result<ConfigurationManifest>> GetRemoteConfigurationsManifestAsync(
        string configurationFamilyName,
        string? eTag,
        CancellationToken cancellationToken
    )
    {
        var resourcePath = $"configurations/{configurationFamilyName}/{BaseManifest.ManifestFileName}";
        return GetRemoteManifestAsync<ConfigurationManifest>(resourcePath, eTag, cancellationToken);
    }

    private async Task<Result<T>> GetRemoteManifestAsync<T>(
        string resourcePath,
        string? eTag,
        CancellationToken cancellationToken = default
    )
        where T : BaseManifest, new()
    {
        // On Not Modified, the result is a new T whose only set field is the caller's ETag, so the
        // caller must keep its cached copy. On success, any ETag from the JSON body is overwritten
        // by the response header's tag, or by null if that header is absent.
        Result<T> manifestResponse = await GetRemoteJsonManifestAsync<T, T>(
            resourcePath,
            eTag,
            createNotModifiedResponseManifestFn: (_, eTag) => new T { ETag = eTag },
            alterModifiedResponseManifestFn: (_, responseHeaders, manifest) =>
            {
                manifest.ETag = responseHeaders.ETag?.Tag;
                return manifest;
            },
            cancellationToken
        );
        return manifestResponse;
    }
}
