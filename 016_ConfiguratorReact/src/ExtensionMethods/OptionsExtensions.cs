/*
 * Registers option bindings for the service collection from configuration. Cache options are
 * copied field by field from their section inside a configure callback, then caching is switched
 * off when a custom configuration path or the DisableLayoutCaching dynamic feature is present.
 * Configuration options bind their section, cloud configuration paths are built under the user's
 * application-data folder, and session and debug-terminal options bind their own sections.
 */
using Configurator.Shared.Configuration;
using Configurator.Shared.Helpers;
using Configurator.Core.Options;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using System.IO;
using Configurator.Shared.Models.Options;
using Configurator.Shared.Options;
using NLog;

namespace ConfiguratorReact.ExtensionMethods
{
    internal static class OptionsExtensions
    {
        internal static void ConfigureCacheOptions(this IServiceCollection services, IConfiguration configuration, IDynamicFeaturesChecker dynamicFeaturesChecker)
        {
            var logger = NLog.LogManager.GetCurrentClassLogger();
            // The callback runs when the options are first resolved, not at registration, so the
            // section and the dynamic feature checks are read at that time.
            services.Configure<CacheOptions>(options =>
            {
                // The CacheOptions section must exist, since Get returns null for a missing
                // section and reading its fields then throws.
                var cacheConfiguration = configuration.GetSection("CacheOptions").Get<CacheOptions>()!;
                options.EnableCache = cacheConfiguration.EnableCache;
                options.MaxInMemoryCacheItemCount = cacheConfiguration.MaxInMemoryCacheItemCount;
                options.MaxFileCacheItemCount = cacheConfiguration.MaxFileCacheItemCount;

                if (options.EnableCache)
                {
                    if (!string.IsNullOrWhiteSpace(dynamicFeaturesChecker.GetConfigurationPath()))
                    {
                        logger.Info("Custom configuration path is configured, turning off layout caching");

                        options.EnableCache = false;

                        // Returning early skips the feature-flag check, which could only turn
                        // caching off again.
                        return;
                    }

                    if (dynamicFeaturesChecker.HasFeatureFlag(DynamicFeature.DisableLayoutCaching))
                    {
                        logger.Info("Layout caching is turned off with `DynamicFeature.DisableLayoutCaching` flag");

                        options.EnableCache = false;
                    }
                }
            });
        }

        internal static void ConfigureConfigurationOptions(this IServiceCollection services, IConfiguration configuration)
        {
            // Both paths are resolved when this method runs, for example
            // <AppData>/<ApplicationDirectory>/configurations with configurations-exp beside it;
            // ApplicationDirectory must be set, because Path.Combine throws on a null segment.
            string pathToCloudConfigurations = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), configuration["ApplicationDirectory"], "configurations");
            string pathToExperimentalConfigurations = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), configuration["ApplicationDirectory"], "configurations-exp");

            services.Configure<ConfigurationOptions>(configuration.GetSection("ConfigurationOptions"));
            services.Configure<CloudConfigurationOptions>(options =>
            {
                options.PathToCloudConfigurations = pathToCloudConfigurations;
                options.PathToExperimentalCloudConfig = pathToExperimentalConfigurations;
            });
        }

        internal static void ConfigureSessionOptions(this IServiceCollection services, IConfiguration configuration)
        {
            services.Configure<SessionOptions>(configuration.GetSection("SessionOptions"));
        }

        internal static void ConfigureDebugTerminalSettings(this IServiceCollection services, IConfiguration configuration)
        {
            services.Configure<DebugTerminalSettings>(configuration.GetSection("DebugTerminalSettings"));
        }
    }
}
