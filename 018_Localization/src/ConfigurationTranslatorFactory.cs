/*
 * Builds and keeps one string translator per device family. The setup side loads translations
 * either from embedded resources named by a family name or from a folder of resx files. Each
 * loader is initialized before it is wrapped in a ConfigurationTranslator and stored in the shared
 * concurrent dictionary, replacing any earlier translator for that family. GetFactory returns this
 * same object through the lookup-only interface, so lookups see every translator added during
 * setup.
 */
using System.Collections.Concurrent;
using Configurator.Base.Device;
using Configurator.Logging.Base;
using Configurator.Shared.Web;
using Configurator.LayoutServices;
using Localization.Client.StringsTranslation;
using Localization.StringsTranslation;

namespace Localization
{
    public interface IConfigurationTranslatorFactory
    {
        IConfigurationTranslator GetConfigurationTranslator(DeviceFamily deviceFamily);
    }

    public interface IConfigurationTranslatorFactorySetup
    {
        void AddEmbeddedTranslator(DeviceFamily deviceFamily, string familyName);
        void AddTranslatorFromPath(DeviceFamily deviceFamily, string pathToTranslations);
        IConfigurationTranslatorFactory GetFactory();
    }

    public class ConfigurationTranslatorFactory : IConfigurationTranslatorFactory, IConfigurationTranslatorFactorySetup
    {
        private readonly ILoggerFactory _loggerFactory;

        /// <summary>
        /// Translators are keyed by device family and shared across threads.
        /// </summary>
        private readonly ConcurrentDictionary<DeviceFamily, IConfigurationTranslator> _translators = new ConcurrentDictionary<DeviceFamily, IConfigurationTranslator>();
        public ConfigurationTranslatorFactory(ILoggerFactory loggerFactory)
        {
            _loggerFactory = loggerFactory;
        }

        public IConfigurationTranslator GetConfigurationTranslator(DeviceFamily deviceFamily)
        {
            // TryGetValue leaves translator as null when the family was never added, so callers
            // get null for an unknown family and no exception is thrown.
            _translators.TryGetValue(deviceFamily, out var translator);

            return translator;
        }

        public void AddEmbeddedTranslator(DeviceFamily deviceFamily, string familyName)
        {
            var embeddedResourcesTranslator = new EmbeddedResourcesTranslator(familyName, _loggerFactory);

            // If Initialize throws, the exception leaves this method before AddTranslator, so the
            // family keeps whatever translator it had before.
            embeddedResourcesTranslator.Initialize();

            var translator = new Configurator.LayoutServices.ConfigurationTranslator(embeddedResourcesTranslator);

            AddTranslator(deviceFamily, translator);
        }

        public void AddTranslatorFromPath(DeviceFamily deviceFamily, string pathToTranslations)
        {
            var translator = new ResxFilesTranslator(pathToTranslations, _loggerFactory);

            // Initialize throws DirectoryNotFoundException or FileNotFoundException when the
            // folder or its main resx file is missing, and in that case nothing is registered.
            translator.Initialize();

            var textTranslator = new Configurator.LayoutServices.ConfigurationTranslator(translator);

            AddTranslator(deviceFamily, textTranslator);
        }

        public IConfigurationTranslatorFactory GetFactory()
        {
            // Returns the same instance rather than a copy, so translators added later through
            // setup are still visible through the returned factory.
            return this;
        }

        /// <summary>
        /// A family's configurations loaded again bring their own translations, which take the
        /// place of the earlier ones.
        /// </summary>
        private void AddTranslator(DeviceFamily deviceFamily, IConfigurationTranslator translator)
        {
            _translators[deviceFamily] = translator;
        }
    }
}
