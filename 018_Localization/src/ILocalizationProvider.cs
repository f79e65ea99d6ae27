/*
 * Contract for the current culture, checks for language support, the supported language codes and
 * the parsed static translations.
 */
using System.Collections.Generic;
using System.Globalization;
using Localization.Models;

namespace Localization
{
    public interface ILocalizationProvider
    {
        CultureInfo CurrentCulture { get; set; }
        bool IsLanguageSupported(string languageShortName);
        IEnumerable<string> GetSupportedLanguages();
        List<Translation> GetListOfTranslations();
    }
}
