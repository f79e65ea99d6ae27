/*
 * Carries a culture name and its key-to-translation pairs as one record.
 */
using System.Collections.Generic;

namespace Localization.Client;

public record LanguageDictionaryDto(string CultureName, Dictionary<string, string> Translations);
