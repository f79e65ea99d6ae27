/*
 * Registers the application's services on the dependency injection container at startup, with each
 * method returning the same collection so calls can chain. AddLocalServices composes three private
 * registrations whose presence depends on whether the app runs as a desktop application and on the
 * dynamic feature flags. The other public methods set up device scanning, named HTTP clients from
 * configuration, SignalR publishing and the layout cache.
 */
using System;
using System.Net.Http;
using CommunicationWrapper;
using CommunicationWrapper.DiscoveringServices;
using CommunicationWrapper.Interfaces;
using Configurator.Core.Communication.CommandExecutors;
using Configurator.Core.Communication.ConnectionManagers;
using Configurator.Core.Providers;
using Configurator.Core.Services.AutoUpdate;
using Configurator.Core.Services.BackgroundServices;
using Configurator.Core.Services.CloudConfigurations;
using ConfiguratorReact.ElectronNET.Updater;
using Configurator.Shared.Configuration;
using Configurator.Shared.Constants;
using Configurator.Shared.MessagePublisher;
using ConfiguratorReact.SignalR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using NLog;

namespace ConfiguratorReact.ExtensionMethods;

public static class DependencyInjection
{
	private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

	/// <summary>
	/// The flags and the desktop switch are read once here. Changing the features file later does
	/// not add or remove these services until the container is rebuilt.
	/// </summary>
	public static IServiceCollection AddLocalServices(this IServiceCollection services, IDynamicFeaturesChecker dynamicFeaturesChecker, bool isDesktopApplication)
	{
		services
			.AddDralavoUpdater(isDesktopApplication)
			.AddCloudConfigurationUpdater(dynamicFeaturesChecker)
			.AddLogCleaner(isDesktopApplication)
		;
		return services;
	}

	public static IServiceCollection AddDeviceScanning(this IServiceCollection services)
	{
		Logger.Info("Adding device scanning service");

		services
			.AddSingleton<IDeviceRecognizer, DeviceRecognizer>()
			.AddSingleton<DeviceIdentifier>()
			.AddSingleton<IPortDiscoveringService>(serviceProvider => new DiscoveringServiceFactory(serviceProvider.GetRequiredService<Configurator.Logging.Base.ILoggerFactory>(),
				serviceProvider.GetRequiredService<IConfiguration>()[AppSettings.SerialDevicesFolder] ?? SerialPortDiscoveringService.DefaultDevicesFolder))
			.AddHostedService(serviceProvider => serviceProvider.GetRequiredService<DeviceScanningService>())
			.AddSingleton<DeviceScanningService>()
		;

		return services;
	}

	public static IServiceCollection AddHttpClients(this IServiceCollection services, IConfiguration configuration)
	{
		// Each base address is built with new Uri from a configuration value when the named client
		// is created. A missing setting makes that constructor throw.
		services.AddHttpClient<HttpClient>(ServiceClientNames.CloudConfig, client =>
		{
			client.BaseAddress = new Uri(configuration["ConfigurationOptions:CloudConfigurationSourceBaseUrl"]);
		});

		services.AddHttpClient<HttpClient>(ServiceClientNames.FotaWeb, client =>
		{
			client.BaseAddress = new Uri(configuration["FotaSettings:ApiUrl"]);
			// TryAddWithoutValidation adds the header without parsing its value.
			client.DefaultRequestHeaders.TryAddWithoutValidation("User-Agent", "Jalterex Telematics, Configurator v3");
		});

		services.AddHttpClient<HttpClient>(ServiceClientNames.FwMessageTables, client =>
		{
			client.BaseAddress = new Uri(configuration["DebugTerminalSettings:FwMessageTablesLocations:RootUrl"]);
		});

		return services;
	}

	public static IServiceCollection AddSignalRPublisher(this IServiceCollection services)
	{
		Logger.Info("Adding SignalR publishing service");
		// Each resolution of a publisher gets a new instance, while a single
		// AsynchronousMessageStore exists per container.
		services
			.AddTransient<IAsynchronousMessagePublisher, SignalRPublisher>()
			.AddSingleton<AsynchronousMessageStore>()
			.AddTransient<ITerminalHubPublisher, TerminalHubPublisher>();
		return services;
	}

	public static IServiceCollection AddLayoutCache(this IServiceCollection services, IConfiguration configuration, IDynamicFeaturesChecker dynamicFeaturesChecker)
	{
		services.ConfigureCacheOptions(configuration, dynamicFeaturesChecker);

		// Statistics tracking makes the memory cache's current statistics available.
		services.AddMemoryCache(options =>
		{
			options.TrackStatistics = true;
		});
		services.AddSingleton<ILayoutCache, HybridLayoutCache>();
		return services;
	}

	private static IServiceCollection AddDralavoUpdater(this IServiceCollection services, bool isDesktopApplication)
	{
		// The updater service is always registered. Only the background auto-updater is limited to
		// desktop runs.
		services.AddSingleton<IDralavoUpdaterService, DralavoUpdaterService>();

		if (isDesktopApplication)
		{
			Logger.Info("Adding DRALAVO auto-updater");
			services.AddHostedService<DralavoAutoUpdater>();
		}

		return services;
	}

	private static IServiceCollection AddCloudConfigurationUpdater(this IServiceCollection services, IDynamicFeaturesChecker dynamicFeaturesChecker)
	{
		// The early return skips both the hosted updater and CloudConfigurationService, so code
		// resolving that service must tolerate its absence when this flag is set.
		if (dynamicFeaturesChecker.HasFeatureFlag(DynamicFeature.DisableCloudConfigurations))
		{
			Logger.Info("Cloud configurations feature is disabled, cloud configurations will not be available");
			return services;
		}

		services.AddHostedService<CloudConfigurationUpdater>();
		services.AddSingleton<CloudConfigurationService>();
		return services;
	}

	private static IServiceCollection AddLogCleaner(this IServiceCollection services, bool isDesktopApplication)
	{
		// The log cleaner runs only in the desktop application.
		return !isDesktopApplication
			? services
			: services.AddHostedService<LogCleaner>();
	}
}
