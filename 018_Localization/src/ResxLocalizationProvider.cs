/*
 * Exposes the collector's language data through the localization provider contract. The
 * constructor sets CurrentCulture from the collector's current language info. After that it is a
 * plain settable property that none of these methods read. Translations follow the thread's UI
 * culture instead.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Localization.Helpers;
using Localization.Models;

namespace Localization
{
    public class ResxLocalizationProvider : ILocalizationProvider
    {
        private readonly IResxDocumentsCollector _collector;

        public CultureInfo CurrentCulture { get; set; }

        public ResxLocalizationProvider(IResxDocumentsCollector collector)
        {
            _collector = collector;
            LanguageInfoEx currentLand = _collector.GetCurrentLanguageInfo();
            CurrentCulture = currentLand.Culture;
        }

        public bool IsLanguageSupported(string languageShortName)
        {
            LanguageInfoEx lang = _collector.GetAvailableLanguage(languageShortName);
            // The collector matches short names without regard to case, so "DE" counts as
            // supported when "de" is offered.
            return lang != null;
        }

        public IEnumerable<string> GetSupportedLanguages()
        {
            // Returns two-letter codes, which can repeat when two supported cultures share a
            // language.
            return _collector.AvailableLanguages.Select(langInfo => langInfo.ShortName);
        }

        public List<Translation> GetListOfTranslations()
        {
            return _collector.ParseStaticTranslations();
        }
    }
}
