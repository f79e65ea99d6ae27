using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using Configurator.Base.Device;
using Configurator.Shared.Configuration.ConfigurationInfo;
using Configurator.Shared.Models;
using Configurator.Shared.Publishing;

namespace Configurator.Shared.Helpers;

/// <summary>
/// Reads the manifests of configurations: the set shipped with the program in its configurations
/// folder, and a downloaded cloud set with one folder per platform.
/// </summary>
public static class ConfigurationHelper
{
    public class EmbeddedConfigurationDetails
    {
        public DateTime? PublishTime { get; set; }
        public List<CommitInfo> Configurations { get; set; } = new();
    }

    public static EmbeddedConfigurationDetails GetEmbeddedConfigurationDetails()
        => ReadManifest<EmbeddedConfigurationDetails>(Path.Combine(AppContext.BaseDirectory, PublishingSettings.ConfigurationsFolder))
           ?? new EmbeddedConfigurationDetails();

    public static DateTime? GetEmbeddedConfigurationPublishTime() => GetEmbeddedConfigurationDetails().PublishTime;

    /// <summary>
    /// Every known family once, Unknown left out.
    /// </summary>
    internal static readonly DeviceFamily[] ConfigurableFamilies =
        Enum.GetValues<DeviceFamily>().Distinct().Where(f => f != DeviceFamily.Unknown).ToArray();

    /// <summary>
    /// Each family with the name its configurations are kept under. The names are the family
    /// names either way: nothing here tells a shared assembly name apart from them.
    /// </summary>
    public static IEnumerable<(DeviceFamily Family, string Name)> GetActiveFamiliesWithNames(bool commonFamilyNameInAssembly)
        => ConfigurableFamilies.Select(f => (f, f.ToString()));

    /// <summary>
    /// Null when the folder has no manifest or it cannot be read.
    /// </summary>
    internal static T ReadManifest<T>(string folder) where T : class
    {
        var path = Path.Combine(folder, PublishingSettings.ManifestFileName);
        if (!File.Exists(path))
        {
            return null;
        }

        try
        {
            return JsonSerializer.Deserialize<T>(File.ReadAllText(path), PublishingSettings.JsonOptions);
        }
        catch (JsonException)
        {
            return null;
        }
    }
}

public static class CloudConfigurationHelper
{
    public static DateTime? GetConfigurationPublishTime(string pathToCloudConfigurations, DeviceFamily deviceFamily)
        => GetManifest(pathToCloudConfigurations, deviceFamily)?.PublishTime;

    public static string GetConfigurationVersion(string pathToCloudConfigurations, DeviceFamily deviceFamily)
        => GetManifest(pathToCloudConfigurations, deviceFamily)?.Version;

    public static CommitInfo GetPlatformConfigurationDetails(string pathToCloudConfigurations, DeviceFamily deviceFamily)
        => GetManifest(pathToCloudConfigurations, deviceFamily)?.CommitInfo;

    private static ConfigurationManifest GetManifest(string pathToCloudConfigurations, DeviceFamily deviceFamily)
        => pathToCloudConfigurations is null
            ? null
            : ConfigurationHelper.ReadManifest<ConfigurationManifest>(Path.Combine(pathToCloudConfigurations, deviceFamily.ToString()));
}
