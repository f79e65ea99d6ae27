/*
 * Wraps an optional ITranslator and passes each lookup through to it, using the calling thread's
 * UI culture unless a culture is given. With no translator, string lookups return null and
 * dictionary lookups return an empty list or an empty dictionary, so callers need not check for a
 * missing translator.
 */
using System.Globalization;
using System.Threading;
using Configurator.Shared.Web;
using Localization.Client;
using Localization.Client.StringsTranslation;


namespace Configurator.LayoutServices;

public class ConfigurationTranslator : IConfigurationTranslator
{
    private readonly ITranslator? _instance;

    /// <summary>
    /// Read from the current thread on every call, so the result depends on which thread makes the
    /// lookup.
    /// </summary>
    public static CultureInfo CurrentCulture => Thread.CurrentThread.CurrentUICulture;
    public static CultureInfo DefaultCulture => TranslatorBase.DefaultCulture;

    public ConfigurationTranslator(ITranslator? translatorInstance)
    {
        _instance = translatorInstance;
    }

    public string? GetString(string key, string? defaultString = null)
    {
        return _instance?.GetString(key, CurrentCulture, defaultString);
    }

    public string? GetString(string key, CultureInfo culture, string? defaultString = null)
    {
        return _instance?.GetString(key, culture, defaultString);
    }

    public List<LanguageDictionary> GetDictionaries()
    {
        return _instance?.GetLanguageDictionaries() ?? [];
    }

    public IReadOnlyDictionary<string, string> GetLanguageDictionary(string twoLetterIsoName)
    {
        return _instance?.GetLanguageDictionary(twoLetterIsoName) ?? new Dictionary<string, string>();
    }
}
