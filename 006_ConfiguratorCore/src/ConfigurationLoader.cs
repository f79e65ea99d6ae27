using System.IO;
using System.Text.Json;
using Configurator.Base.Device;
using Configurator.Data;
using Configurator.LayoutServices;
using Configurator.Core.Options;
using Configurator.Shared.Configuration;
using Configurator.Shared.Configuration.ConfigurationInfo;
using Configurator.Shared.Helpers;
using Configurator.Shared.Models;
using Configurator.Shared.Publishing;
using Localization;
using Localization.Models;
using MetadataGenerator.Helpers;
using Microsoft.Extensions.Options;
using NLog;

namespace Configurator.Core;

/// <summary>
/// Loads the configuration documents and translations of every active family: from the folder the
/// settings name, else from the downloaded cloud configurations, else the embedded ones. A family
/// that a folder does not hold falls back to its embedded configuration.
/// </summary>
public class ConfigurationLoader : IConfigurationLoader
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private readonly IMetadataDocumentsCollector _collector;
    private readonly IMetadataDocumentsCollectorInitializer _collectorInitializer;
    private readonly IConfigurationTranslatorFactorySetup _translatorFactorySetup;
    private readonly ConfigurationsInfo _configurationsInfo;
    private readonly IDynamicFeaturesChecker _dynamicFeaturesChecker;
    private readonly CloudConfigurationOptions _cloudConfigurationOptions;
    private readonly InMemoryDataStoreManager _dataContext;

    public ConfigurationLoader(IMetadataDocumentsCollector collector, IMetadataDocumentsCollectorInitializer collectorInitializer, IConfigurationTranslatorFactorySetup translatorFactorySetup,
        ConfigurationsInfo configurationsInfo, IDynamicFeaturesChecker dynamicFeaturesChecker, IOptions<CloudConfigurationOptions> cloudConfigurationOptions,
        InMemoryDataStoreManager dataContext)
    {
        _collector = collector;
        _collectorInitializer = collectorInitializer;
        _translatorFactorySetup = translatorFactorySetup;
        _configurationsInfo = configurationsInfo;
        _dynamicFeaturesChecker = dynamicFeaturesChecker;
        _cloudConfigurationOptions = cloudConfigurationOptions.Value;
        _dataContext = dataContext;
    }

    public void Load()
    {
        var configurationPath = _dynamicFeaturesChecker.GetConfigurationPath();
        // A blank or whitespace path counts as none, so the cloud or embedded source is used.
        if (!string.IsNullOrWhiteSpace(configurationPath))
        {
            Load(ConfigurationSourceType.External, configurationPath);
        }
        else if (!_dynamicFeaturesChecker.HasFeatureFlag(DynamicFeature.DisableCloudConfigurations)
                 && Directory.Exists(_cloudConfigurationOptions.PathToCloudConfigurations))
        {
            Load(ConfigurationSourceType.Cloud, _cloudConfigurationOptions.PathToCloudConfigurations);
        }
        else
        {
            Load(ConfigurationSourceType.Embedded);
        }
    }

    public void Load(ConfigurationSourceType sourceType, string? pathToSource = null)
    {
        Logger.Info($"Loading {sourceType} configurations {pathToSource}");
        // Clears documents from any earlier load so sources do not mix.
        _collector.ResetCollectorData();

        var commonFamilyName = _dynamicFeaturesChecker.HasFeatureFlag(DynamicFeature.CommonFamilyNameInAssembly);
        var localizations = new List<LocalizationRoot>();
        foreach (var (deviceFamily, familyName) in ConfigurationHelper.GetActiveFamiliesWithNames(commonFamilyName))
        {
            // A folder that fails for one family falls back to embedded for that family only. The
            // other families keep the folder.
            if (sourceType == ConfigurationSourceType.Embedded || !LoadFromFolder(deviceFamily, familyName, sourceType, pathToSource))
            {
                LoadEmbedded(deviceFamily, familyName);
            }

            // Localizations are gathered even for a family that failed to load. A translator that
            // is not a ConfigurationTranslator adds none.
            localizations.AddRange(GetLocalizations(deviceFamily));
        }

        // The search matches texts in the session's language through the saved localizations.
        _dataContext.SaveLocalizations(localizations);

        // Marked initialized even if some family's embedded load failed, since that failure is
        // only logged.
        _configurationsInfo.SetConfigurationInitialized();
    }

    /// <summary>
    /// The folders under the experimental configurations folder whose manifest can be read.
    /// </summary>
    public async Task<List<ExternalConfigurationInfo>> GetAvailableExperimentalConfigurationsAsync()
    {
        var configurations = new List<ExternalConfigurationInfo>();
        var root = _cloudConfigurationOptions.PathToExperimentalCloudConfig;
        // With the feature off or no folder, the list is empty.
        if (!_dynamicFeaturesChecker.HasFeatureFlag(DynamicFeature.ExperimentalConfigurations) || !Directory.Exists(root))
        {
            return configurations;
        }

        foreach (var folder in Directory.EnumerateDirectories(root))
        {
            var manifestPath = Path.Combine(folder, PublishingSettings.ManifestFileName);
            // Folders without a manifest are skipped silently.
            if (!File.Exists(manifestPath))
            {
                continue;
            }

            try
            {
                var manifest = JsonSerializer.Deserialize<ExperimentalConfigurationsManifest>(await File.ReadAllTextAsync(manifestPath), PublishingSettings.JsonOptions);
                // A manifest that is JSON null still adds the folder, with no name or description.
                configurations.Add(new ExternalConfigurationInfo { Name = manifest?.Name, Description = manifest?.Description, Path = folder });
            }
            catch (JsonException ex)
            {
                Logger.Warn(ex, $"Experimental configuration manifest `{manifestPath}` cannot be read");
            }
        }

        return configurations;
    }

    private bool LoadFromFolder(DeviceFamily deviceFamily, string familyName, ConfigurationSourceType sourceType, string path)
    {
        string familyPath;
        try
        {
            familyPath = _collectorInitializer.InitFromFileSystem(deviceFamily, familyName, sourceType, path);
        }
        catch (FormatException ex)
        {
            Logger.Warn(ex, $"Configuration of {deviceFamily} in `{path}` is incomplete, the embedded one is used");
            return false;
        }

        // An empty path means the folder does not hold this family.
        if (string.IsNullOrEmpty(familyPath))
        {
            return false;
        }

        try
        {
            // If the folder's translations fail, the embedded ones are used, but the documents and
            // the recorded source stay the folder's.
            _translatorFactorySetup.AddTranslatorFromPath(deviceFamily, familyPath);
        }
        catch (Exception ex) when (ex is IOException or InvalidOperationException or ArgumentException)
        {
            Logger.Warn(ex, $"Translations of {deviceFamily} are not in `{familyPath}`, the embedded ones are used");
            _translatorFactorySetup.AddEmbeddedTranslator(deviceFamily, familyName);
        }

        // The source root path is recorded, not the family subfolder.
        _configurationsInfo.SetConfigurationAs(deviceFamily, sourceType, path);
        return true;
    }

    /// <summary>
    /// One localization a language of the family's translator, its texts as captions by key.
    /// </summary>
    private IEnumerable<LocalizationRoot> GetLocalizations(DeviceFamily deviceFamily) =>
        (_translatorFactorySetup.GetFactory().GetConfigurationTranslator(deviceFamily) as ConfigurationTranslator)?.GetDictionaries().Select(dictionary => new LocalizationRoot
        {
            Info = new LanguageInfo { ShortName = dictionary.Culture.TwoLetterISOLanguageName },
            Components = [new Component { Translations = dictionary.Dictionary.Select(text => new Localization.Models.Translation { Id = text.Key, Caption = text.Value }).ToList() }]
        }) ?? [];

    private void LoadEmbedded(DeviceFamily deviceFamily, string familyName)
    {
        // On failure, the family gets no translator and no recorded source.
        if (!_collectorInitializer.InitFromAssembly(deviceFamily, familyName))
        {
            Logger.Error($"Embedded configurations of {deviceFamily} cannot be loaded");
            return;
        }

        _translatorFactorySetup.AddEmbeddedTranslator(deviceFamily, familyName);
        _configurationsInfo.SetConfigurationAs(deviceFamily, ConfigurationSourceType.Embedded, null);
    }
}
