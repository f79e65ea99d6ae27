/*
 * Holds the configuration key strings that settings lookups use, so each key is spelled in one
 * place. A colon marks a section path: "FotaSettings:ApiUrl" names ApiUrl inside a FotaSettings
 * section, and the FwMessageTablesRootUrl key goes three sections deep. Keys without a colon name
 * top-level values or whole sections such as DbOptions.
 */
namespace Configurator.Shared.Constants
{
    public static class AppSettings
    {
        /// <summary>
        /// The last segment of these two keys equals the matching FeatureFlags constant, so
        /// renaming one without the other separates a key from its flag.
        /// </summary>
        public const string FeatureManagementHaveFeatures = "FeatureManagement:HaveFeatures";
        public const string FeatureManagementDesktopApplication = "FeatureManagement:DesktopApplication";
        public const string FotaApiUrl = "FotaSettings:ApiUrl";
        public const string FotaAllowedReferrers = "FotaSettings:AllowedReferrers";
        public const string DbOptions = "DbOptions";
        public const string CacheOptions = "CacheOptions";
        public const string UseProductionClientAppBuild = "UseProductionClientAppBuild";
        public const string ApplicationDirectory = "ApplicationDirectory";
        public const string DriversUrl = "DriversUrl";
        /// <summary>
        /// The folder of links that name each serial port by its USB device and interface.
        /// </summary>
        public const string SerialDevicesFolder = "SerialDevicesFolder";
        /// <summary>
        /// Holds only the key name; the token itself comes from configuration.
        /// </summary>
        public const string GitlabApiToken = "GitlabApiToken";
        public const string SupportedCultures = "SupportedCultures";
        public const string AppLifetimeOptions = "AppLifetimeOptions";
        public const string CloudConfigurationSourceBaseUrl = "ConfigurationOptions:CloudConfigurationSourceBaseUrl";
        public const string QaBuildVersion = "QaBuildVersion";
        public const string FwMessageTablesRootUrl = "DebugTerminalSettings:FwMessageTablesLocations:RootUrl";
        public const string DralavoEnvironment = "DralavoEnvironment";
    }
}
