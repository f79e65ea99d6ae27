using System.Globalization;
using Configurator.Base.Device;
using Configurator.Logging.Base;
using Configurator.Shared.Configuration;
using Localization;
using Localization.Helpers;
using Xunit;

namespace Configurator.Tests.Localization;

public class ResxTranslationTests
{
    /// <summary>
    /// A minimal resx: data entries under a root, with no schema or header.
    /// </summary>
    private static void WriteResx(string folder, string fileName, params (string Name, string Value)[] entries) =>
        File.WriteAllText(Path.Combine(folder, fileName),
            "<root>" + string.Concat(entries.Select(e => $"<data name=\"{e.Name}\" xml:space=\"preserve\"><value>{e.Value}</value></data>")) + "</root>");

    [Fact]
    public void Translator_from_a_folder_reads_culture_files_and_falls_back_to_the_root_file()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        // Localizations.resx is the root file, and culture files are named
        // Localizations.<culture>.resx.
        WriteResx(folder, "Localizations.resx", ("Save", "Save"), ("Close", "Close"));
        WriteResx(folder, "Localizations.de.resx", ("Save", "Speichern"));
        var factory = new ConfigurationTranslatorFactory(DummyLoggerFactoryProvider.Provide());

        factory.AddTranslatorFromPath(DeviceFamily.FMB, folder);
        var translator = factory.GetConfigurationTranslator(DeviceFamily.FMB);

        using (new CurrentCultureScope(new CultureInfo("de")))
        {
            // Key lookup ignores case.
            Assert.Equal("Speichern", translator.GetString("save"));
            // Close is missing from the de file, so the given default is returned, not the root
            // text.
            Assert.Equal("fallback", translator.GetString("Close", "fallback"));
        }

        using (new CurrentCultureScope(new CultureInfo("fr")))
        {
            // fr has no file of its own, so the root file answers.
            Assert.Equal("Close", translator.GetString("Close"));
        }
    }

    [Fact]
    public void Translator_from_a_folder_without_its_root_file_fails_and_stays_unregistered()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        WriteResx(folder, "Localizations.de.resx", ("Save", "Speichern"));
        var factory = new ConfigurationTranslatorFactory(DummyLoggerFactoryProvider.Provide());

        // The root file is required: without it the call throws and no translator is registered.
        Assert.Throws<FileNotFoundException>(() => factory.AddTranslatorFromPath(DeviceFamily.FMB, folder));
        Assert.Null(factory.GetConfigurationTranslator(DeviceFamily.FMB));
    }

    [Fact]
    public void Localization_provider_lists_the_root_resx_translations_for_a_culture_without_its_own()
    {
        // ru has no resx of its own, so the listed captions come from the root.
        var provider = new ResxLocalizationProvider(new ResxDocumentsCollector(SupportedCultures.Default))
        {
            CurrentCulture = new CultureInfo("ru"),
        };

        using (provider.SetCurrentCultureScope())
        {
            Assert.Equal("Minimum", provider.GetListOfTranslations().Single(t => t.Id == "Minimum").Caption);
        }

        // The language check ignores case, and de is not among the default supported cultures.
        Assert.True(provider.IsLanguageSupported("RU"));
        Assert.False(provider.IsLanguageSupported("de"));
    }
}
