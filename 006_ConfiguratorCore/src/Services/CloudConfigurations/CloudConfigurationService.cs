using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text.Json;
using Configurator.Core.Options;
using Configurator.Shared.Configuration;
using Configurator.Shared.Constants;
using Configurator.Shared.Helpers;
using Configurator.Shared.Models;
using Configurator.Shared.Publishing;
using Microsoft.Extensions.Options;
using NLog;

namespace Configurator.Core.Services.CloudConfigurations;

/// <summary>
/// Keeps a local copy of each active family's cloud configuration: the family's folder under the
/// cloud configurations folder holds the unpacked configuration and the manifest it came with. The
/// manifest's ETag lets an unchanged configuration be skipped.
/// </summary>
public class CloudConfigurationService
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private readonly IHttpClientFactory _httpClientFactory;
    private readonly IDynamicFeaturesChecker _dynamicFeaturesChecker;
    private readonly CloudConfigurationOptions _options;

    public CloudConfigurationService(IHttpClientFactory httpClientFactory, IDynamicFeaturesChecker dynamicFeaturesChecker,
        IOptions<CloudConfigurationOptions> options)
    {
        _httpClientFactory = httpClientFactory;
        _dynamicFeaturesChecker = dynamicFeaturesChecker;
        _options = options.Value;
    }

    /// <summary>
    /// Returns how many families got a new configuration; a family that fails keeps what it had.
    /// </summary>
    public async Task<int> UpdateAsync(CancellationToken ct)
    {
        var downloader = new CloudConfigurationDownloader(_httpClientFactory.CreateClient(ServiceClientNames.CloudConfig));
        var families = ConfigurationHelper.GetActiveFamiliesWithNames(_dynamicFeaturesChecker.HasFeatureFlag(DynamicFeature.CommonFamilyNameInAssembly))
            .Select(family => new CloudFamilyName(family.Item2, family.Item1.ToString()));

        var updated = 0;
        foreach (var family in families)
        {
            try
            {
                if (await UpdateFamilyAsync(downloader, family, ct))
                {
                    updated++;
                }
            }
            catch (Exception ex) when (ex is HttpRequestException or IOException or InvalidDataException or JsonException)
            {
                Logger.Warn(ex, $"Cloud configuration of {family.DralavoName} was not updated");
            }
        }

        return updated;
    }

    private async Task<bool> UpdateFamilyAsync(CloudConfigurationDownloader downloader, CloudFamilyName family, CancellationToken ct)
    {
        var folder = Path.Combine(_options.PathToCloudConfigurations, family.DralavoName);
        var manifestPath = Path.Combine(folder, PublishingSettings.ManifestFileName);
        var local = File.Exists(manifestPath)
            ? JsonSerializer.Deserialize<ConfigurationManifest>(await File.ReadAllTextAsync(manifestPath, ct), PublishingSettings.JsonOptions)
            : null;

        var remote = await downloader.GetRemoteConfigurationsManifestAsync(family.CloudName, local?.ETag, ct);
        if (remote.IsFailure || remote.Value.Location is null || remote.Value.IsCorrupted)
        {
            return false;
        }

        var download = await downloader.DownloadConfigurationAsync(family.CloudName, remote.Value.Location, null, ct);
        if (download.IsFailure || download.Value.Stream is null)
        {
            return false;
        }

        var staging = folder + ".new";
        if (Directory.Exists(staging))
        {
            Directory.Delete(staging, true);
        }

        await using (var stream = download.Value.Stream)
        {
            await ZipFile.ExtractToDirectoryAsync(stream, staging, ct);
        }

        await File.WriteAllTextAsync(Path.Combine(staging, PublishingSettings.ManifestFileName), JsonSerializer.Serialize(remote.Value, PublishingSettings.JsonOptions), ct);
        if (Directory.Exists(folder))
        {
            Directory.Delete(folder, true);
        }

        Directory.Move(staging, folder);
        Logger.Info($"Cloud configuration of {family.DralavoName} updated to {remote.Value.Version}");
        return true;
    }
}
