/*
 * Builds a translator from culture-tagged records: each becomes a LanguageDictionary with
 * case-insensitive keys in the inherited Dictionaries list, so lookups work straight after
 * construction and Initialize has nothing to load.
 */
using Configurator.Logging.Base;
using System.Collections.Generic;
using System.Globalization;

namespace Localization.Client.StringsTranslation;

public class DictionaryTranslator : TranslatorBase
{
    private readonly ILogger _logger;

    public DictionaryTranslator(IEnumerable<LanguageDictionaryDto> translations, ILoggerFactory loggerFactory)
    {
        _logger = loggerFactory.GetLogger<DictionaryTranslator>(this);

        Dictionaries.Clear();
        foreach (var translation in translations)
        {
            // Duplicate culture names are all added, but base lookups use FirstOrDefault, so the
            // first one wins.
            Dictionaries.Add(new LanguageDictionary(new CultureInfo(translation.CultureName), translation.Translations));
        }
    }

    public override void Initialize() { }

    public override ILogger ClassLogger => _logger;

    public override List<LanguageDictionary> GetLanguageDictionaries()
    {
        return Dictionaries;
    }
}
