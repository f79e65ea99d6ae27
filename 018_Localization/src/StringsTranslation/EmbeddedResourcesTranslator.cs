using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using Configurator.Logging.Base;
using Localization.Client;
using Localization.Client.StringsTranslation;
using ResourcesLibrary;

namespace Localization.StringsTranslation
{
    /// <summary>
    /// Reads translations compiled into the assembly for a named device family.
    /// </summary>
    public class EmbeddedResourcesTranslator : TranslatorBase
    {
        private readonly ILogger _logger;
        readonly ResourceManager _dynamicResourceManager;

        public EmbeddedResourcesTranslator(string familyName, ILoggerFactory loggerFactory)
        {
            _dynamicResourceManager = new Localizations(familyName).ResourceManager;
            _logger = loggerFactory.GetLogger<EmbeddedResourcesTranslator>(this);
        }

        public override ILogger ClassLogger => _logger;

        /// <summary>
        /// Clears first, so calling Initialize again rebuilds the dictionaries instead of appending
        /// duplicates.
        /// </summary>
        public override void Initialize()
        {
            _logger.Info("Initializing localizations from embedded resources.");
            Dictionaries.Clear();

            // Since we cannot get a list of cultures from embedded resources, we look at all neutral culture combinations...
            var supportedCultures = CultureInfo.GetCultures(CultureTypes.NeutralCultures);

            // ...and only then check if they are actually present in the embedded resources.
            foreach (var culture in supportedCultures)
            {
                try
                {
                    // With tryParents false, a culture without its own resources returns null and
                    // is skipped rather than falling back to the invariant set.
                    var res = _dynamicResourceManager.GetResourceSet(culture, true, false);
                    if (res != null)
                    {
                        // We set default texts for the Invariant culture.
                        if (culture.Equals(CultureInfo.InvariantCulture))
                        {
                            _logger.Info($"Adding language dictionary for {DefaultCulture.Name}({DefaultCulture.TwoLetterISOLanguageName}) for culture {culture.Name}({culture.TwoLetterISOLanguageName})");
                            // The invariant resources are stored under DefaultCulture, so the
                            // neutral texts serve as the default language.
                            Dictionaries.Add(new LanguageDictionary(DefaultCulture, res));
                        }
                        else
                        {
                            // To not add language dictionary twice with same two letter language name, we only add them if the two letter name doesn't match.
                            if (!Dictionaries.Exists(d => d.Culture.TwoLetterISOLanguageName.Equals(culture.TwoLetterISOLanguageName)))
                            {
                                _logger.Info($"Adding language dictionary for {culture.Name}({culture.TwoLetterISOLanguageName}).");
                                // Keeps the first culture seen for each two-letter code; later
                                // cultures sharing that code are dropped.
                                Dictionaries.Add(new LanguageDictionary(culture, res));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure for one culture is logged and the loop continues with the
                    // remaining cultures.
                    _logger.Error(ex, $"Error with culture {culture}");
                }
            }
        }

        public override List<LanguageDictionary> GetLanguageDictionaries()
        {
            return Dictionaries;
        }
    }
}
