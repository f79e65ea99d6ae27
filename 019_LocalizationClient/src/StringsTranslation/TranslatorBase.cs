using Configurator.Logging.Base;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Localization.Client.StringsTranslation;

public abstract class TranslatorBase : ITranslator
{
    /// <summary>
    /// Fallback is matched by culture equality, so only a dictionary for exactly "en" counts, not
    /// "en-US".
    /// </summary>
    public static CultureInfo DefaultCulture { get; } = new("en");

    private static readonly IReadOnlyDictionary<string, string> EmptyLanguageDictionary =
        new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase).AsReadOnly();

    protected readonly List<LanguageDictionary> Dictionaries = [];

    protected TranslatorBase() { }

    #region Abstract members

    public abstract void Initialize();

    public abstract ILogger ClassLogger { get; }

    public abstract List<LanguageDictionary> GetLanguageDictionaries();

    #endregion

    /// <inheritdoc />
    /// <remarks>
    /// This will do a check for a dynamic translation. If a translation doesn't exist, the provided default string
    /// is returned.
    /// </remarks>
    public string GetString(string key, CultureInfo culture, string defaultString)
    {
        string? result = GetDynamicResourcesString(key, culture);

        // An empty translation counts as missing and yields defaultString.
        if (!string.IsNullOrEmpty(result))
        {
            return result;
        }

        return defaultString;
    }

    /// <summary>
    /// Gets an <see cref="IEnumerable{T}" /> of <see cref="CultureInfo" /> for loaded translations.
    /// </summary>
    public IEnumerable<CultureInfo> GetSupportedCultures()
    {
        return Dictionaries.Select(dict => dict.Culture);
    }

    /// <summary>
    /// Get a <see cref="IReadOnlyDictionary{TKey,TValue}"/> with the keys and translations for the specified language.
    /// </summary>
    public IReadOnlyDictionary<string, string> GetLanguageDictionary(string twoLetterISOName)
    {
        // Matches on language only, so "en-US" and "en-GB" both match "en"; the first in list
        // order wins.
        var resources = Dictionaries.FirstOrDefault(dict =>
                        {
                            return dict.Culture.TwoLetterISOLanguageName.Equals(
                                twoLetterISOName,
                                StringComparison.OrdinalIgnoreCase
                            );
                        })?
                         .Dictionary;

        if (resources == null)
        {
            return EmptyLanguageDictionary;
        }

        // A read-only view over the held dictionary, not a copy.
        return resources.AsReadOnly();
    }

    private string? GetDynamicResourcesString(string key, CultureInfo culture)
    {
        // Exact culture match: a request for "de-AT" does not use a "de" dictionary and falls
        // straight to English.
        var dictionary = Dictionaries.FirstOrDefault(ld => ld.Culture.Equals(culture));
        if (dictionary == null)
        {
            dictionary = Dictionaries.FirstOrDefault(ld => ld.Culture.Equals(DefaultCulture));
            if (dictionary == null)
            {
                // Can return null here since it's assumed that Initialize will get called prior to this method being called.
                ClassLogger.Fatal(
                    $"No resources dictionary for default language ({DefaultCulture.Name}) was found. Forgot to call Initialize?"
                );
                // GetString then returns defaultString.
                return null;
            }
        }

        // Key lookup ignores case.
        if (dictionary.Dictionary.TryGetValue(key, out var result))
        {
            return result;
        }

        return null;
    }
}
