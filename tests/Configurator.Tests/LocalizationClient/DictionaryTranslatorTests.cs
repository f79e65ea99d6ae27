using System.Globalization;
using Configurator.Logging.Base;
using Localization.Client;
using Localization.Client.StringsTranslation;
using Xunit;

namespace Configurator.Tests.LocalizationClient;

public class DictionaryTranslatorTests
{
    private static DictionaryTranslator Translator() => new(
        [
            new LanguageDictionaryDto("en", new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["Save"] = "Save", ["Only.En"] = "English only" }),
            new LanguageDictionaryDto("de", new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["Save"] = "Speichern" }),
        ],
        DummyLoggerFactoryProvider.Provide());

    [Fact]
    public void Translates_from_the_culture_dictionary_and_falls_back_to_the_default_string()
    {
        var translator = Translator();
        var german = new CultureInfo("de");

        Assert.Equal("Speichern", translator.GetString("save", german, "fallback"));
        // de has a dictionary without this key, so the default is returned, not the en text.
        Assert.Equal("fallback", translator.GetString("Only.En", german, "fallback"));
        // fr has no dictionary, so the en one answers.
        Assert.Equal("English only", translator.GetString("Only.En", new CultureInfo("fr"), "fallback"));
        Assert.Equal("fallback", translator.GetString("Missing", german, "fallback"));
    }
}
