/*
 * Lets JavaScript install a dictionary-based translator, switch the UI culture and translate lists
 * of keys. SetTranslator builds and initializes the translator, registers it in the static
 * provider, and then applies the requested culture. Translate reads the provider each time it is
 * called, so it uses the most recently registered translator.
 */
using System.Globalization;
using Configurator.LayoutServices;
using Configurator.Logging.Base;
using Configurator.Shared.Web;
using Localization.Client;
using Localization.Client.StringsTranslation;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Configurator.LayoutModels.Localization;

namespace Configurator.Blazor.Components
{
    public class TranslatorBase : ComponentBase
    {
        [JSInvokable("SetTranslator")]
        public static void SetTranslator(IEnumerable<LanguageDictionaryDto> translations, string cultureName)
        {
            var translator = new DictionaryTranslator(translations, DummyLoggerFactoryProvider.Provide());
            translator.Initialize();
            StaticConfigurationTranslatorProvider.SetTranslator(new ConfigurationTranslator(translator));
            SetLanguage(cultureName);
        }
        
        [JSInvokable("SetLanguage")]
        public static void SetLanguage(string cultureName)
        {
            var cultureInfo = new CultureInfo(cultureName);
            // Only the UI culture of the current thread changes, and CurrentCulture, which governs
            // number and date formatting, stays as it was. An unrecognized culture name makes the
            // CultureInfo constructor throw CultureNotFoundException.
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
        }

        [JSInvokable("Translate")]
        public static List<TranslatableName> Translate(IEnumerable<string> keysToTranslate)
        {
            var translator = StaticConfigurationTranslatorProvider.Provide();

            var result = new List<TranslatableName>();
            // Null, empty and whitespace keys are dropped, so the result can be shorter than the
            // input. Duplicate keys are kept and produce one entry each. Each key is passed as
            // both arguments to GetString.
            foreach (var key in keysToTranslate.Where(key => !string.IsNullOrWhiteSpace(key)))
            {
                result.Add(new TranslatableName(key, translator.GetString(key, key)));
            }

            return result;
        }
    }
}
