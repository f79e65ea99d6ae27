/*
 * Loads translation strings from a folder of resx files into culture-keyed dictionaries held by
 * the base class. Initialize clears earlier results and requires both the folder and a main file
 * named after the root name. It stores the main file's strings under the default culture first. It
 * then reads each file matching root.*.resx, takes the culture from the part after the first dot,
 * and skips files whose culture cannot be found. Only string values are kept, and the dictionaries
 * list is returned as it is.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources.NetStandard;
using Configurator.Logging.Base;
using Localization.Client;
using Localization.Client.StringsTranslation;

namespace Localization.StringsTranslation
{
    public class ResxFilesTranslator : TranslatorBase
    {
        private readonly ILogger _logger;
        private readonly string _resxFolderPath;
        private readonly string _rootFileName;

        public ResxFilesTranslator(string resxFolderPath, ILoggerFactory loggerFactory, string rootFileName = "Localizations")
        {
            // A null folder or root name fails here, at construction, rather than later in
            // Initialize.
            _resxFolderPath = resxFolderPath ?? throw new ArgumentNullException("resxFolderPath");
            _rootFileName = rootFileName ?? throw new ArgumentNullException("rootFileName");
            _logger = loggerFactory.GetLogger<ResxFilesTranslator>(this);
        }

        public override ILogger ClassLogger => _logger;

        public override void Initialize()
        {
            _logger.Info($"Initializing localizations from localization folder {_resxFolderPath} using main file {_rootFileName}.resx.");
            // Clearing first means a second call reloads instead of appending. If a later check
            // throws, the list stays empty.
            Dictionaries.Clear();

            if (!Directory.Exists(_resxFolderPath))
            {
                _logger.Fatal("Folder not found: " + _resxFolderPath);
                throw new DirectoryNotFoundException(_resxFolderPath);
            }

            var defaultFileName = Path.Combine(_resxFolderPath, _rootFileName + ".resx");

            if (!File.Exists(defaultFileName))
            {
                _logger.Fatal("File not found: " + defaultFileName);
                throw new FileNotFoundException(defaultFileName);
            }

            _logger.Info($"Reading {DefaultCulture.Name} string resources from {defaultFileName}...");

            // ToArray fixes the entries so that the logged count matches what was stored.
            var strings = ReadResxFileStrings(defaultFileName).ToArray();
            Dictionaries.Add(new LanguageDictionary(DefaultCulture, strings));

            _logger.Info($"Found {strings.Length} translations in {defaultFileName}.");

            // Directory.GetFiles gives no set order, so the dictionaries after the default one
            // follow whatever order the file system returns.
            var resourceFilePaths = Directory.GetFiles(_resxFolderPath, _rootFileName + ".*.resx");

            // Read and save everything else
            foreach (var filePath in resourceFilePaths)
            {
                // Keeps the main file from being added a second time if the pattern also returns
                // it.
                if (filePath.Equals(defaultFileName, StringComparison.OrdinalIgnoreCase))
                    continue;

                var culture = GetCultureFromFilePath(filePath);
                if (culture == null)
                {
                    _logger.Error("Could not determine language from file " + filePath);
                    continue;
                }
                else
                {
                    _logger.Info($"Reading {culture.Name} string resources from {filePath}...");

                    strings = ReadResxFileStrings(filePath).ToArray();
                    // No check is made for a culture that is already present, so two files that
                    // resolve to the same culture each add their own dictionary.
                    Dictionaries.Add(new LanguageDictionary(culture, strings));

                    _logger.Info($"Found {strings.Length} translations in {filePath}.");
                }
            }
        }

        public override List<LanguageDictionary> GetLanguageDictionaries()
        {
            return Dictionaries;
        }

        private static CultureInfo GetCultureFromFilePath(string resxFilePath)
        {
            var parts = Path.GetFileNameWithoutExtension(resxFilePath).Split(".");

            try
            {
                // "Localizations.de.resx" gives ["Localizations", "de"] and culture de. A
                // three-part name such as "Localizations.de.x" still uses "de". One part, four or
                // more parts, or an empty middle part give null.
                return parts.Length is < 2 or > 3 || string.IsNullOrEmpty(parts[1])
                    ? null
                    : new CultureInfo(parts[1]);
            }
            catch (CultureNotFoundException)
            {
                // An unknown culture name ends up as null, so the caller logs it and moves on
                // instead of stopping.
                return null;
            }
        }

        private static IEnumerable<DictionaryEntry> ReadResxFileStrings(string resxFilePath)
        {
            // The reader is disposed when this method returns, so the entries are read into a
            // list before that.
            using var resultsFile = new ResXResourceReader(resxFilePath);
            // The "is string" test drops both non-string resources and null values.
            return resultsFile
                .Cast<DictionaryEntry>()
                .Where(dictEntry => dictEntry.Value is string)
                .ToList();
        }
    }
}
