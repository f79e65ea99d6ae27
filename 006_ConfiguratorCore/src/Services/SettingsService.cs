using System.IO;
using Configurator.Core.Services.BackgroundServices;
using Configurator.Data;
using Configurator.Shared.Models.Enums;
using Configurator.Shared.Models.Settings;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Core.Services;

/// <summary>
/// The user's settings, with the options hidden for one device kept per hardware version, spec and
/// online state, and the folders the program writes to.
/// </summary>
public class SettingsService
{
    private readonly IDataService _dataService;

    public SettingsService(IDataService dataService)
    {
        _dataService = dataService;
    }

    public async Task<UserSettings> GetUserSettingsAsync(string hwVersion, int specId, bool online)
    {
        var userSettings = await _dataService.GetUserSettingsAsync() ?? new UserSettings();
        var deviceSettings = await _dataService.GetDeviceSettingsAsync(hwVersion, specId, online);
        userSettings.HideOptions = deviceSettings?.HideOptions ?? new HideOptions { HwVersion = hwVersion, SpecId = specId, Online = online };
        return userSettings;
    }

    /// <summary>
    /// A folder given for a path must be one that can be named on this system.
    /// </summary>
    public async Task<Result> SetUserSettingsAsync(UserSettings userSettings)
    {
        var paths = new[] { userSettings.DeviceLogPath, userSettings.AccelerometerPath, userSettings.PresetsPath, userSettings.RecordsPath };
        if (paths.Any(path => !string.IsNullOrEmpty(path) && path.IndexOfAny(Path.GetInvalidPathChars()) >= 0))
        {
            return Result.Fail(Resources.NotValidDirectory);
        }

        await _dataService.SetUserSettingsAsync(userSettings);
        return Result.Ok();
    }

    public async Task SetHideOptionsAsync(HideOptions hideOptions)
    {
        var deviceSettings = await _dataService.GetDeviceSettingsAsync(hideOptions.HwVersion, hideOptions.SpecId, hideOptions.Online)
                             ?? new DeviceSettings(hideOptions.HwVersion, hideOptions.SpecId, hideOptions.Online);
        deviceSettings.HideOptions = hideOptions;
        await _dataService.SetDeviceSettingsAsync(deviceSettings);
    }

    /// <summary>
    /// The program's own log is where its log files are written; the others are the user's folders,
    /// or a folder of that name under the user's documents when none is set.
    /// </summary>
    public async Task<string> GetLogPathAsync(PathType pathType)
    {
        if (pathType == PathType.ConfiguratorLog)
        {
            return LogCleaner.GetLogDirectories().FirstOrDefault() ?? AppContext.BaseDirectory;
        }

        var userSettings = await _dataService.GetUserSettingsAsync() ?? new UserSettings();
        var path = pathType switch
        {
            PathType.DeviceLog => userSettings.DeviceLogPath,
            PathType.Accelerometer => userSettings.AccelerometerPath,
            PathType.Presets => userSettings.PresetsPath,
            _ => userSettings.RecordsPath,
        };

        return string.IsNullOrWhiteSpace(path)
            ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Configurator", pathType.ToString())
            : path;
    }
}
