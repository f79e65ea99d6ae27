using System.Globalization;
using Configurator.Data;
using Configurator.LayoutModels.Localization;
using Localization.Models;
using Localization;
using Localization.Helpers;

namespace Configurator.Core.Services;

/// <summary>
/// The languages the program speaks, the user's choice among them and the translation of layout
/// keys in the language of a configuration's family.
/// </summary>
public class LocalizerService
{
    private readonly IResxDocumentsCollector _documentsCollector;
    private readonly ILocalizationProvider _localizationProvider;
    private readonly IDataService _dataService;
    private readonly IConfigurationTranslatorFactory _configurationTranslatorFactory;
    private readonly IStatusUpdateService _statusUpdateService;

    public LocalizerService(IResxDocumentsCollector documentsCollector, ILocalizationProvider localizationProvider, IDataService dataService,
        IConfigurationTranslatorFactory configurationTranslatorFactory, IStatusUpdateService statusUpdateService)
    {
        _documentsCollector = documentsCollector;
        _localizationProvider = localizationProvider;
        _dataService = dataService;
        _configurationTranslatorFactory = configurationTranslatorFactory;
        _statusUpdateService = statusUpdateService;
    }

    /// <summary>
    /// Hidden languages are listed only with the debug options.
    /// </summary>
    public IList<LanguageInfo> GetAvailableLanguages(bool showDebugOptions) =>
        _documentsCollector.AvailableLanguages
            .Where(language => showDebugOptions || !language.Hidden)
            .Select(language => new LanguageInfo { ShortName = language.ShortName, Description = language.Description, Hidden = language.Hidden })
            .ToList();

    /// <summary>
    /// An unsupported language leaves the current one. The device status shown is published again
    /// in the new language.
    /// </summary>
    public async Task SetCurrentLanguageAsync(string language, int configurationId, CancellationToken ct)
    {
        if (!_localizationProvider.IsLanguageSupported(language))
        {
            return;
        }

        _localizationProvider.CurrentCulture = CultureInfo.GetCultureInfo(language);
        if (await _dataService.GetCurrentLanguageAsync() != language)
        {
            await _dataService.SetCurrentLanguageAsync(language);
            await _statusUpdateService.TranslateCurrentStatusAsync(ct);
        }
    }

    /// <summary>
    /// A key with no translation stands for itself.
    /// </summary>
    public async Task<List<TranslatableName>> TranslateDynamicLocalizationsAsync(int configurationId, List<string> localizationKeys)
    {
        var layout = await _dataService.GetLayoutAsync(configurationId);
        var translator = layout is null ? null : _configurationTranslatorFactory.GetConfigurationTranslator(layout.DeviceFamily);
        return localizationKeys
            .Select(key => new TranslatableName(key, translator?.GetString(key, key) ?? key))
            .ToList();
    }
}
