/*
 * Serves the startup queries by passing each one to a single collaborator, except for two methods
 * that combine or reshape data. GetUserInfoAsync joins the stored language with two feature flags,
 * and GetTranslations turns the provider's list into a dictionary keyed by id. Custom
 * configurations are loaded through the same loader that lists the experimental ones.
 */
using Configurator.Core.Providers;
using Configurator.Data;
using Configurator.Shared.Configuration;
using Configurator.Shared.Configuration.ConfigurationInfo;
using Configurator.Shared.Hardware;
using Configurator.Shared.Models;
using Localization;

namespace Configurator.Core.Services;

/// <summary>
/// What the client asks for when it starts: the user's preferences, the program's own texts, the
/// hardware it can configure and the configurations it can use.
/// </summary>
public class StartupService
{
    private readonly IDataService _dataService;
    private readonly IDynamicFeaturesChecker _dynamicFeaturesChecker;
    private readonly ILocalizationProvider _localizationProvider;
    private readonly IHardwareVersionTypeProvider _hardwareVersionTypeProvider;
    private readonly IConfigurationLoader _configurationLoader;

    public StartupService(IDataService dataService, IDynamicFeaturesChecker dynamicFeaturesChecker, ILocalizationProvider localizationProvider,
        IHardwareVersionTypeProvider hardwareVersionTypeProvider, IConfigurationLoader configurationLoader)
    {
        _dataService = dataService;
        _dynamicFeaturesChecker = dynamicFeaturesChecker;
        _localizationProvider = localizationProvider;
        _hardwareVersionTypeProvider = hardwareVersionTypeProvider;
        _configurationLoader = configurationLoader;
    }

    /// <summary>
    /// The language comes from the data service, while both flags are checked against the dynamic
    /// features at every call.
    /// </summary>
    public async Task<UserInfo> GetUserInfoAsync() => new()
    {
        LastSelectedLanguage = await _dataService.GetCurrentLanguageAsync(),
        EnableSentryCrashReport = _dynamicFeaturesChecker.HasFeatureFlag(DynamicFeature.EnableSentryCrashReport),
        EnableActivateUserKeys = _dynamicFeaturesChecker.HasFeatureFlag(DynamicFeature.EnableActivateUserKeys),
    };

    /// <summary>
    /// The program's texts in the current language by key; of keys given twice the first stays.
    /// </summary>
    public Dictionary<string, string> GetTranslations()
    {
        var translations = new Dictionary<string, string>();
        foreach (var translation in _localizationProvider.GetListOfTranslations())
        {
            // TryAdd rather than Add, because Add would throw on a repeated id; with two "Save"
            // entries, the later caption is silently dropped.
            translations.TryAdd(translation.Id, translation.Caption);
        }

        return translations;
    }

    public HardwareInfo GetHardwareInfo() => _hardwareVersionTypeProvider.GetHardwareInfo();

    public Task<List<ExternalConfigurationInfo>> GetAvailableExperimentalConfigurationsAsync() =>
        _configurationLoader.GetAvailableExperimentalConfigurationsAsync();

    /// <summary>
    /// The path is always loaded as an External source, and nothing is returned to the caller about
    /// the outcome.
    /// </summary>
    public void LoadCustomConfiguration(string path) => _configurationLoader.Load(ConfigurationSourceType.External, path);
}
