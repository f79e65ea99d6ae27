using System.IO;
using Configurator.Core.Bluetooth;
using Configurator.Core.Communication.CommandExecutors;
using Configurator.Core.Communication.ConnectionManagers;
using Configurator.Core.Communication.Interfaces.CommandExecutors;
using Configurator.Core.Configuration;
using Configurator.Core.DependencyTreeContext;
using Configurator.Core.Formatters;
using Configurator.Core.Helpers;
using Configurator.Core.Helpers.Bluetooth;
using Configurator.Core.LayoutModification;
using Configurator.Core.Mappers;
using Configurator.Core.Portation;
using Configurator.Core.Providers;
using Configurator.Core.ServiceClients;
using Configurator.Core.Services;
using Configurator.Core.Services.PortTracking;
using Configurator.Core.Storage;
using Configurator.Data;
using Configurator.Logging.Base;
using Configurator.Logging.NLog;
using Configurator.ParameterEditor.Helpers;
using Configurator.ParameterEditor.Parameters;
using Configurator.ParameterEditor.Parameters.Validators;
using Configurator.Shared.Configuration;
using Configurator.Shared.Configuration.ConfigurationInfo;
using Configurator.Shared.Device;
using Configurator.Shared.Interfaces;
using Configurator.Shared.Monitoring;
using Localization;
using Localization.Helpers;
using MetadataGenerator;
using MetadataGenerator.Helpers;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Configurator.Core;

/// <summary>
/// Registers what the host needs from the core: the settings every part reads, and the services
/// with the device, configuration, localization and storage parts they stand on.
/// </summary>
public static class ServiceCollectionExtensions
{
    /// <summary>
    /// The file sits in the application directory under the user's ApplicationData folder, next to
    /// the other per-user data.
    /// </summary>
    private const string UserKeysFileName = "UserKeys.json";

    /// <summary>
    /// A web host hides the evaluation menus. The desktop flag and the environment are passed
    /// through as given.
    /// </summary>
    public static IServiceCollection AddBasicConfiguration(this IServiceCollection services, bool isDesktopApplication,
        bool isWebApplication, DralavoEnvironment dralavoEnvironment)
    {
        return services.AddSingleton(new BasicDralavoConfiguration
        {
            IsDesktopApplication = isDesktopApplication,
            HideEvaluationMenus = isWebApplication,
            Environment = dralavoEnvironment,
        });
    }

    /// <summary>
    /// Some concrete classes are registered once, and their interfaces resolve that same
    /// registration. This way every interface shares one instance and one state. Registering each
    /// interface with the class instead would create separate instances that do not see each
    /// other's setup. DependencyTree is transient, and the singleton Func hands out a new tree on
    /// each call. Holders of the Func therefore never keep one tree for their whole life. Scoped
    /// services live per scope, so a singleton must not take them directly. UserKeysStorage is
    /// built at registration, and its path is fixed then.
    /// </summary>
    public static IServiceCollection AddCoreServices(this IServiceCollection services, IConfiguration configuration, IHostEnvironment environment)
    {
        // The first listed culture becomes the default. A missing or empty list falls back to
        // SupportedCultures.Default.
        var cultures = configuration.GetSection(Shared.Constants.AppSettings.SupportedCultures).Get<string[]>();
        // The configured directory name is joined under ApplicationData. When it is not set, the
        // host's application name is used, so a name "Cfg" gives ApplicationData\Cfg. The message
        // table locator and the user keys file both use this directory.
        var applicationDirectory = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData),
            configuration[Shared.Constants.AppSettings.ApplicationDirectory] ?? environment.ApplicationName);

        services
            .AddSingleton(cultures is { Length: > 0 } ? new SupportedCultures(cultures[0], cultures) : SupportedCultures.Default)
            .AddSingleton<ILoggerFactory, NLogLoggerFactory>()
            .AddSingleton<IRequestMonitor, EmptyMonitor>()
            .AddAutoMapper(typeof(ServiceCollectionExtensions).Assembly)
            .AddSingleton<Configurator.Shared.Helpers.IXmlHelper, Configurator.Shared.Helpers.XmlHelper>()
            .AddSingleton<CurrentDevice>()
            .AddSingleton<ConfigurationsInfo>()
            .AddSingleton<InMemoryDataStoreManager>()
            .AddScoped<IDataService, DataService>();

        // Configurations and their translations
        services
            .AddSingleton<MetadataDocumentsCollector>()
            .AddSingleton<IMetadataDocumentsCollector>(sp => sp.GetRequiredService<MetadataDocumentsCollector>())
            .AddSingleton<IMetadataDocumentsCollectorInitializer>(sp => sp.GetRequiredService<MetadataDocumentsCollector>())
            .AddSingleton<IComponentFilter, ComponentFilter>()
            .AddSingleton<IFilesLoader, FilesLoader>()
            .AddSingleton<IComponentProcessingHelper, ComponentProcessingHelper>()
            .AddSingleton<GroupBoxFillHelper>()
            .AddSingleton<SegmentElementsFillHelper>()
            .AddSingleton<ScheduleFillHelper>()
            .AddSingleton<ILayoutFillHelper, LayoutFillHelper>()
            .AddSingleton<ILayoutCleanHelper, LayoutCleanHelper>()
            .AddSingleton<IUiItemsParser, UiItemsParser>()
            .AddSingleton<ILayoutProvider, LayoutProvider>()
            .AddSingleton<Factories.ILayoutMapperFactory, Factories.DefaultMetadataMapperFactory>()
            .AddSingleton<RegexValidations.IValidationProvider, RegexValidations.ValidationProvider>()
            .AddScoped<ILayoutManagement, LayoutManagement>()
            .AddScoped<ILayoutMapper, LayoutMapper>()
            .AddSingleton<IParameterMetadataMapper, ParameterMetadataMapper>()
            .AddScoped<CachingLayoutProvider>()
            .AddSingleton<ConfigurationTranslatorFactory>()
            .AddSingleton<IConfigurationTranslatorFactory>(sp => sp.GetRequiredService<ConfigurationTranslatorFactory>())
            .AddSingleton<IConfigurationTranslatorFactorySetup>(sp => sp.GetRequiredService<ConfigurationTranslatorFactory>())
            .AddSingleton<IResxDocumentsCollector, ResxDocumentsCollector>()
            .AddSingleton<ILocalizationProvider, ResxLocalizationProvider>()
            .AddSingleton<IConfigurationLoader, ConfigurationLoader>()
            .AddSingleton<IHardwareVersionTypeProvider, HardwareVersionTypeProvider>()
            .AddSingleton<IOpenConfiguration, OpenConfiguration>();

        // Parameter editing
        services
            .AddSingleton<ParameterValidatorsFacade>()
            .AddTransient<IDependencyTree, DependencyTree>()
            .AddSingleton<Func<IDependencyTree>>(sp => sp.GetRequiredService<IDependencyTree>)
            .AddSingleton<IComponentsUpdater, ComponentsUpdater>()
            .AddScoped<IDtModerator, DtModerator>()
            .AddSingleton<ISearchPathCreator, SearchPathCreator>()
            .AddSingleton<DeviceGuideParameterHelper>()
            .AddSingleton<IFileStore, FileStore>()
            .AddSingleton<IDeviceGuideCreator, DeviceGuideCreator>()
            .AddSingleton<IDeviceGuideUpdater, DeviceGuideUpdater>()
            .AddScoped<IBluetoothLayout, BluetoothLayout>()
            .AddScoped<ParametersEditingService>()
            .AddScoped<CsvOperationService>()
            .AddScoped<ConfigurationService>()
            .AddScoped<LayoutGenerationService>()
            .AddScoped<LayoutRepositoryService>()
            .AddScoped<SearchService>()
            .AddScoped<HelpService>()
            .AddScoped<IBluetoothSensorsService, BluetoothSensorsService>();

        // The connected device
        services
            .AddSingleton<global::Communication.Debug.IMessageTableLocator>(sp => new MessageTableLocator(sp.GetRequiredService<System.Net.Http.IHttpClientFactory>(),
                configuration.GetSection(DebugTerminalSettings.SectionName).Get<DebugTerminalSettings>(), applicationDirectory))
            .AddSingleton<ICommunication, CommandExecutor>()
            .AddSingleton<IBluetooth30Handler, Bluetooth30Handler>()
            .AddSingleton<IJsonStatusFormatter, JsonStatusFormatter>()
            .AddSingleton<IStatusUpdateService, StatusUpdateService>()
            .AddSingleton<IDallasUpdateService, DallasUpdateService>()
            .AddSingleton<ILlsUpdateService, LlsUpdateService>()
            .AddSingleton<IBluetoothUpdateService, BluetoothUpdateService>()
            .AddSingleton<IBluetooth30Service, Bluetooth30Service>()
            .AddSingleton<IPortTracker, PortTracker>()
            .AddSingleton<IPortManager, PortManager>()
            .AddSingleton<DynamicJobsService>()
            .AddSingleton<DeviceService>()
            .AddSingleton<FirmwareUpdateService>()
            .AddSingleton<CommandsService>()
            .AddScoped<DataExportService>()
            .AddSingleton<LlsCalibrationService>();

        // The user
        services
            .AddSingleton<IUserKeysStorage>(new UserKeysStorage(Path.Combine(applicationDirectory, UserKeysFileName)))
            .AddSingleton<UserKeysService>()
            .AddSingleton<FotaClient>()
            .AddScoped<SettingsService>()
            .AddScoped<LocalizerService>()
            .AddScoped<StartupService>();

        return services;
    }
}
