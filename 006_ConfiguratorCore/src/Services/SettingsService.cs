using System.IO;
using Configurator.Core.Services.BackgroundServices;
using Configurator.Data;
using Configurator.Shared.Models.Enums;
using Configurator.Shared.Models.Settings;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Core.Services;

/// <summary>
/// The user's settings and the folders the program writes to.
/// </summary>
public class SettingsService
{
    private readonly IDataService _dataService;

    public SettingsService(IDataService dataService)
    {
        _dataService = dataService;
    }

    /// <summary>
    /// The settings are the user's, the same for every device.
    /// </summary>
    public async Task<UserSettings> GetUserSettingsAsync(string hwVersion, int specId, bool online) =>
        await _dataService.GetUserSettingsAsync() ?? new UserSettings();

    /// <summary>
    /// A presets folder must be one that can be named on this system.
    /// </summary>
    public async Task<Result> SetUserSettingsAsync(UserSettings userSettings)
    {
        if (!string.IsNullOrEmpty(userSettings.PresetsPath) && userSettings.PresetsPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
        {
            return Result.Fail(Resources.NotValidDirectory);
        }

        await _dataService.SetUserSettingsAsync(userSettings);
        return Result.Ok();
    }

    public async Task SetHideOptionsAsync(HideOptions hideOptions)
    {
        var userSettings = await _dataService.GetUserSettingsAsync() ?? new UserSettings();
        userSettings.HideOptions = hideOptions;
        await _dataService.SetUserSettingsAsync(userSettings);
    }

    /// <summary>
    /// The program's own log is where its log files are written, presets go where the user set;
    /// anything else goes to a folder of its name under the user's documents.
    /// </summary>
    public async Task<string> GetLogPathAsync(PathType pathType)
    {
        if (pathType == PathType.ConfiguratorLog)
        {
            return LogCleaner.GetLogDirectories().FirstOrDefault() ?? AppContext.BaseDirectory;
        }

        var presetsPath = pathType == PathType.Presets ? (await _dataService.GetUserSettingsAsync())?.PresetsPath : null;
        return string.IsNullOrWhiteSpace(presetsPath)
            ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Configurator", pathType.ToString())
            : presetsPath;
    }
}
