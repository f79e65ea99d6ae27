/*
 * Names the switches and settings that the features checker looks up. Most are on/off flags, but
 * some carry values. Members take implicit values in order, so inserting one shifts the numeric
 * value of every member after it.
 */
namespace Configurator.Shared.Configuration;

public enum DynamicFeature
{
    EnableBrowserDeveloperTools,
    EnableHiddenLanguages,
    EnableHiddenMenus,
    EnableEvaluationDevices,
    EnableSentryCrashReport,
    DisableCloudConfigurations,
    DisableDeviceDiscoveryLogging,
    EnableActivateUserKeys,
    EvaluateAllVisibleWhenExpressionsAsTrue,
    ForceTraceLog,
    EnableFtLogsDownload,
    EnableFtLogCapture,
    EnableFtReboot,
    EnableFtFormat,
    EnableFtDataCountReset,
    EnableFtSmsCountReset,
    EnableFtReadRecords,
    ShowFTSIMStatuses,
    ShowFtNetworkStatus,
    ShowFtSocketStatus,
    ShowFtRecordsStatus,
    ShowFtSmsStatus,
    ShowFtDoutStatus,
    /// <summary>
    /// Read through GetFeature as a folder path string, not as an on/off flag.
    /// </summary>
    ConfigurationsPath,
    /// <summary>
    /// Read as a map from device family name to spec folder path.
    /// </summary>
    FoldersForSpecs,
    DisableConfigurationFamilyFilter,
    DisableLayoutCaching,
    DisableBluetoothDeviceDiscovery,
    EnableFtPasswords,
    FtFirmwareMessageTablesFolders,
    ExperimentalConfigurations,
    CustomClientAppSourcePath,

    // Read by name from the features file and by feature gates, so each keeps its own value.
    DesktopApplication,
    DisplayMenuBar,
    EnableVerboseLogs,
    ShowDebugOptions,
    ReactDevelopmentServerUrl,
    AllowDeviceDiscoveryLogging,
    CommonFamilyNameInAssembly,
    DontFilterFamilies,
    PasswordBoxWhenValueProtection,
    FOTA_TESTING
}
