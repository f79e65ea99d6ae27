using System.Globalization;
using Configurator.Blazor.Components;
using Configurator.LayoutModels.Localization;
using Localization.Client;
using Xunit;

namespace Configurator.Tests.Configurator;

/// <summary>
/// The translator is static, so this collection keeps the tests that share it from running in
/// parallel.
/// </summary>
[Collection("Blazor client statics")]
public class TranslatorTests
{
    [Fact]
    public void Sets_a_translator_from_dictionaries_and_translates_keys()
    {
        // The UI culture is restored afterwards so the "de" selection does not carry over into
        // other tests.
        var culture = CultureInfo.CurrentUICulture;
        try
        {
            TranslatorBase.SetTranslator(
                [new LanguageDictionaryDto("en", new() { ["Save"] = "Save" }), new LanguageDictionaryDto("de", new() { ["Save"] = "Speichern" })],
                "de");

            // The whitespace key yields no entry. A key missing from the dictionary comes back as
            // its own text.
            Assert.Equal([new TranslatableName("Save", "Speichern"), new TranslatableName("Missing", "Missing")],
                TranslatorBase.Translate(["Save", " ", "Missing"]));
        }
        finally
        {
            CultureInfo.CurrentUICulture = culture;
        }
    }
}
