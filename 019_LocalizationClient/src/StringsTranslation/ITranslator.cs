using System.Collections.Generic;
using System.Globalization;

namespace Localization.Client.StringsTranslation;

public interface ITranslator
{
    void Initialize();

    /// <summary>
    /// Returns defaultString when no translation exists for the key or the translation is empty.
    /// </summary>
    string GetString(string key, CultureInfo culture, string defaultString);

    IEnumerable<CultureInfo> GetSupportedCultures();

    /// <summary>
    /// Get a <see cref="IReadOnlyDictionary{TKey,TValue}"/> with the keys and translations for the specified language.
    /// </summary>
    IReadOnlyDictionary<string, string> GetLanguageDictionary(string twoLetterISOName);

    List<LanguageDictionary> GetLanguageDictionaries();
}
