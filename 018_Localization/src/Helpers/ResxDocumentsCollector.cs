/*
 * Builds the list of offered languages from the injected supported cultures and turns the static
 * resource strings into Translation objects. Each language entry keeps its culture, its two-letter
 * ISO code and its native name with the first letter upper-cased. Parsing takes the resource set
 * for the thread's UI culture, falls back to the parent culture and then to the invariant culture,
 * and folds every "Id (Property)" key into one Translation per Id. The static resource manager is
 * shared by all instances, and each constructor sets it to ignore case.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Threading;
using Configurator.Shared.Configuration;
using Configurator.StaticResources;
using Localization.Models;
using static Configurator.LayoutServices.ConfigurationTranslator;

namespace Localization.Helpers
{
    public interface IResxDocumentsCollector
    {
        IEnumerable<LanguageInfoEx> AvailableLanguages { get; }
        LanguageInfoEx GetAvailableLanguage(string languageShortName);
        LanguageInfoEx GetCurrentLanguageInfo();
        List<Translation> ParseStaticTranslations();
    }

    public class ResxDocumentsCollector : IResxDocumentsCollector
    {
        private readonly IReadOnlyList<LanguageInfoEx> _availableLanguages;
        private readonly SupportedCultures _supportedCultures;

        private static readonly ResourceManager StaticResourceManager = Resources.ResourceManager;

        public ResxDocumentsCollector(SupportedCultures supportedCultures)
        {
            _supportedCultures = supportedCultures;
            // ToList takes a snapshot at construction. NativeName "français" becomes "Français".
            // Two cultures that share a language, such as en-US and en-GB, both produce ShortName
            // "en".
            _availableLanguages = GetAvailableCultures().Select(l => new LanguageInfoEx
            {
                Culture = l, // used to find language codes for html content
                ShortName = l.TwoLetterISOLanguageName,
                Description =
                    $"{l.NativeName.Substring(0, 1).ToUpper()}{l.NativeName.Substring(1, l.NativeName.Length - 1)}"
            }).ToList();

            // The manager is static, so this setting applies to every user of the shared
            // resources, not only to this instance.
            StaticResourceManager.IgnoreCase = true;
        }

        public IEnumerable<LanguageInfoEx> AvailableLanguages => _availableLanguages;

        public LanguageInfoEx GetAvailableLanguage(string languageShortName)
        {
            // A null argument becomes "", so it matches only an entry whose ShortName is null or
            // empty. Case is ignored, so "DE" finds "de". If several entries share a short name,
            // the first one in the list is returned; if none matches, the result is null.
            return _availableLanguages.FirstOrDefault(lang =>
                (lang?.ShortName ?? "").Equals(languageShortName ?? "", StringComparison.OrdinalIgnoreCase));
        }

        public LanguageInfoEx GetCurrentLanguageInfo()
        {
            // Only Culture is filled in, taken from the statically imported
            // ConfigurationTranslator; ShortName and Description stay null.
            return new LanguageInfoEx
            {
                Culture = CurrentCulture
            };
        }

        public List<Translation> ParseStaticTranslations()
        {
            return ParseTranslations(StaticResourceManager);
        }

        // ---- Privates ----

        private IEnumerable<CultureInfo> GetAvailableCultures()
        {
            return _supportedCultures.Cultures;
        }

        private static ResourceSet GetResourceSetForCurrentCulture(ResourceManager resourceManager)
        {
            // Falls back to the parent culture's set, then the invariant set, when the UI culture has no resources of its own.
            return GetResourceSetForCulture(resourceManager, Thread.CurrentThread.CurrentUICulture) ?? GetResourceSetForCulture(resourceManager, Thread.CurrentThread.CurrentUICulture.Parent) ?? GetResourceSetForCulture(resourceManager, CultureInfo.InvariantCulture);
        }

        private static ResourceSet GetResourceSetForCulture(ResourceManager resourceManager, CultureInfo culture)
        {
            // Because tryParents is false, this returns null rather than a parent's set when the
            // culture has no resources of its own, so the caller walks the fallback chain itself.
            return resourceManager.GetResourceSet(culture, true, false);
        }

        private static List<Translation> ParseTranslations(ResourceManager resourceManager)
        {
            var transList = new List<Translation>();
            foreach (DictionaryEntry entry in GetResourceSetForCurrentCulture(resourceManager))
            {
                ManageTranslationPropertiesByEntry(transList, entry);
            }

            return transList;
        }

        private static void ManageTranslationPropertiesByEntry(ICollection<Translation> translations, DictionaryEntry entry)
        {
            // Split "Key (Property)" format into parts
            // e.g. "Recommendation_OKButton (Tooltip)";
            var entryKey = entry.Key.ToString();
            // Splits at the last " (": "Recommendation_OKButton (Tooltip)" gives
            // ["Recommendation_OKButton", "Tooltip)"], and "A (b) (Tooltip)" gives ["A (b)",
            // "Tooltip)"].
            var translationIdPropertyPair = entryKey.Contains(" (")
                ? new[] { entryKey[..entryKey.LastIndexOf(" (", StringComparison.OrdinalIgnoreCase)], entryKey[(entryKey.LastIndexOf(" (", StringComparison.OrdinalIgnoreCase) + " (".Length)..] }
                : new[] { entryKey };

            // Validate array structure
            // Size must be 2, as it contains id + property combination
            // Second part should contain more than 5 chars: property name + closing parenthesis, example: "Text (Caption)"
            string key;
            string propertyValue;

            // "Tooltip)" has 8 characters and passes. "Id)" has 3 and fails, so the whole original
            // key becomes the Id and its value goes to Caption.
            if (translationIdPropertyPair.Length > 1 && translationIdPropertyPair[1].Length > 5)
            {
                key = translationIdPropertyPair[0];
                // "Tooltip)" becomes "Tooltip". The last character is dropped whatever it is.
                propertyValue = translationIdPropertyPair[1][..^1]; // remove last ")" char from a string
            }
            else
            {
                key = entryKey;
                propertyValue = string.Empty;
            }

            // Get or initialize the translation object
            var existingTranslation = translations.FirstOrDefault(tr => tr.Id.Equals(key, StringComparison.OrdinalIgnoreCase));

            if (existingTranslation == null)
            {
                existingTranslation = new Translation { Id = key };
                translations.Add(existingTranslation);
            }

            // if empty then we need to change Caption
            if (string.IsNullOrEmpty(propertyValue))
            {
                // If both "Id" and "Id (Caption)" are present, whichever the resource set
                // enumerates last sets the value.
                existingTranslation.Caption = entry.Value?.ToString();
            }
            else
            {
                // GetProperty looks for a public property by its exact, case-sensitive name,
                // inherited ones included. "Id (tooltip)" or an unknown name sets nothing, but the
                // Translation with that Id has already been added.
                existingTranslation.GetType()?.GetProperty(propertyValue)?.SetValue(existingTranslation, entry.Value?.ToString());
            }
        }
    }
}
