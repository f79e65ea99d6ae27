/*
 * Drives Electron's auto-updater for the desktop build and keeps the latest update state for
 * controllers. Startup must run once first: it loads the embedded release notes and, when Electron
 * is active, subscribes the event handlers and turns off automatic download and install-on-quit.
 * The update check and the download each share one cached task across callers. The availability
 * event replaces the update info and release notes, and progress and completion are forwarded
 * through the message publisher. RestartAndInstall sets a static flag before quitting into the
 * installer.
 */
using Configurator.Core.Services.AutoUpdate;
using Configurator.Shared.Helpers;
using Configurator.Shared.Models.AutoUpdate;
using Configurator.Shared.Models.FELayout;
using Configurator.Shared.MessagePublisher;
using ElectronNET.API;
using Microsoft.Extensions.Configuration;
using NLog;
using System.Collections.Generic;
using System.Threading;
using Configurator.Shared.Utils;
using System.Linq;
using ElectronNET.API.Entities.Serialization;
using System.Threading.Tasks;
using ElectronNET.API.Entities;
using System;
using System.Globalization;
using System.Reflection;

namespace ConfiguratorReact.ElectronNET.Updater;

public class DralavoUpdaterService : IDralavoUpdaterService
{
    /// <summary>
    /// Static, so it is shared by all instances and exposed read-only through
    /// IsRestartingToInstallUpdate.
    /// </summary>
    private static bool RestartingToInstallUpdate = false;
    private static readonly NLog.ILogger Log = LogManager.GetCurrentClassLogger();
    private readonly IAsynchronousMessagePublisher _messagePublisher;
    private readonly IConfiguration _configuration;
    private bool _startupWasCalled = false;
    /// <summary>
    /// Null until an availability event arrives or GetDralavoUpdateInfo creates a default;
    /// IsUpdateAvailable treats null as no update.
    /// </summary>
    private DralavoUpdateInfo? _dralavoUpdateInfo;
    /// <summary>
    /// Starts as the embedded notes from Startup and is replaced by notes from an availability
    /// event; GetReleaseNotes returns it without a null check, so Startup must have run.
    /// </summary>
    private ICollection<FEParagraph>? _releaseNotes;
    /// <summary>
    /// Cached so that repeated checks await the first check instead of starting new ones.
    /// </summary>
    private Task? _checkForUpdatesTask;
    private Task<string>? _downloadUpdatesTask;

    private static readonly bool EnableAutoupdate = true;

    public DralavoUpdaterService(IAsynchronousMessagePublisher messagePublisher, IConfiguration configuration)
    {
        _messagePublisher = messagePublisher;
        _configuration = configuration;
    }

    internal static bool IsRestartingToInstallUpdate => RestartingToInstallUpdate;

    public void Startup()
    {
        // A second call would subscribe the handlers twice, so it is rejected with an exception.
        if (_startupWasCalled)
        {
            throw new InvalidOperationException("Startup can be called only once.");
        }

        Log.Trace(() => $"DRALAVO updater startup is initiated");

        _startupWasCalled = true;

        Log.Trace(() => "Parsing embedded release notes");
        _releaseNotes = ReleaseNotesParser.GenerateReleaseNotesFromMd();

        if (EnableAutoupdate && HybridSupport.IsElectronActive)
        {
            Log.Trace(() => "Hooking into Electron's update events");

            Electron.AutoUpdater.OnUpdateAvailable += AutoUpdater_OnUpdateAvailable;
            Electron.AutoUpdater.OnUpdateNotAvailable += AutoUpdater_OnUpdateNotAvailable;
            Electron.AutoUpdater.OnDownloadProgress += AutoUpdater_OnDownloadProgress;
            Electron.AutoUpdater.OnUpdateDownloaded += AutoUpdater_OnUpdateDownloaded;
            Electron.AutoUpdater.OnError += AutoUpdater_OnError;
            // With these off, a download starts only through StartDownloadingUpdate and
            // installation only through RestartAndInstall.
            Electron.AutoUpdater.AutoDownload = false;
            Electron.AutoUpdater.AutoInstallOnAppQuit = false;
        }
    }

    public async Task CheckForNewUpdateAsync(CancellationToken ct)
    {
        if (!EnableAutoupdate || !HybridSupport.IsElectronActive)
        {
            return;
        }

        // Cancellation is logged at trace level and any other failure as an error, so callers
        // never see an exception.
        try
        {
            Log.Info("Checking for updates...");

            if (_checkForUpdatesTask is null)
            {
                Log.Debug("Will create a new check for updates task.");
                // The token given to Task.Run only cancels a task that has not yet started; the
                // stored task is reused by every later call, even after it has finished.
                _checkForUpdatesTask = Task.Run(() => Electron.AutoUpdater.CheckForUpdatesAndNotifyAsync(), ct);
            }
            else
            {
                Log.Debug("Will use the result of the first check for updates task.");
            }

            // WaitAsync lets this caller stop waiting on cancellation without cancelling the
            // shared check.
            await _checkForUpdatesTask.WaitAsync(ct);

            Log.Info("Checking for updates finished");
        }
        catch (OperationCanceledException)
        {
            Log.Trace(() => "Check for updates was cancelled before completing");
        }
        catch (Exception e)
        {
            Log.Error($"Error occured while checking for updates: {e}");
        }
    }

    public void StartDownloadingUpdate()
    {
        if (!EnableAutoupdate || !HybridSupport.IsElectronActive)
        {
            return;
        }

        // Fire-and-forget: the download runs in the background, and its errors are only logged
        // inside DownloadUpdateAsync.
        _ = Task.Run(DownloadUpdateAsync);
    }

    public void RestartAndInstall()
    {
        if (IsUpdateAvailable())
        {
            Log.Info("Restarting to install update.");
            // The flag is set before QuitAndInstall, so it is already true while the application
            // quits.
            SetRestartingToInstallUpdate();
            Electron.AutoUpdater.QuitAndInstall(false, false);
        }
    }

    public IEnumerable<FEParagraph> GetReleaseNotes()
    {
        return _releaseNotes!;
    }

    public bool IsUpdateAvailable()
    {
        return _dralavoUpdateInfo?.Available ?? false;
    }

    public DralavoUpdateInfo GetDralavoUpdateInfo()
    {
        // Lazily stores a no-update default dated by the executing assembly's build date, so later
        // calls and the release-date fallback get the same instance.
        return _dralavoUpdateInfo ?? (_dralavoUpdateInfo = new DralavoUpdateInfo(false,
            AssemblyHelpers.GetBuildDateUtc(Assembly.GetExecutingAssembly())));
    }

    private void AutoUpdater_OnUpdateAvailable(UpdateInfo updateInfo)
    {
        var updateInfoFile = updateInfo.Files.FirstOrDefault();
        if (updateInfoFile is not null)
        {
            Log.Info("Update is available: " + updateInfoFile.Url);
            // An unparsable release date falls back to the current info's date, which is the build
            // date when no info existed yet.
            var dateTime = DateTime.TryParse(updateInfo.ReleaseDate, out var date)
                ? date
                : GetDralavoUpdateInfo().ReleaseDate;

            // Sizes are summed in bytes with NaN counted as zero, divided by one million and
            // rounded to whole megabytes; files of 45,600,000 and 2,300,000 bytes give 47.9, shown
            // as "48 MB".
            var size = Math.Round(updateInfo.Files.Sum(x => double.IsNaN(x.Size) ? 0 : x.Size) / 1_000_000, 0);
            _dralavoUpdateInfo = new DralavoUpdateInfo(true, dateTime, $"{size} MB", updateInfo.Version);
            _releaseNotes = GetReleaseInformationFromUpdateInfo(updateInfo).ToList();
        }
    }

    private static void AutoUpdater_OnUpdateNotAvailable(UpdateInfo updateInfo)
    {
        var updateInfoFile = updateInfo.Files.FirstOrDefault();
        if (updateInfoFile is not null)
        {
            Log.Info("Update is not available: " + updateInfoFile.Url);
        }
    }

    private static void AutoUpdater_OnError(string error)
    {
        Log.Error("Error occured in Electron.AutoUpdater: " + error);
    }


    private async void AutoUpdater_OnUpdateDownloaded(UpdateInfo updateInfo)
    {
        Log.Debug("Update has been successfully downloaded");
        await _messagePublisher.SignalAutoUpdateDownloadedAsync(CancellationToken.None);
    }

    private async void AutoUpdater_OnDownloadProgress(ProgressInfo progressInfo)
    {
        // Percent is parsed with invariant culture and only a decimal point allowed, so "42.7"
        // becomes 42.7 and is sent as 42 after the int cast truncates; text that fails to parse,
        // such as one with a sign, sends nothing.
        if (!double.TryParse(progressInfo.Percent, NumberStyles.AllowDecimalPoint,
                CultureInfo.InvariantCulture, out var suggestion))
        {
            return;
        }

        Log.Debug($"Current update download progress: {suggestion}%");
        await _messagePublisher.SignalAutoUpdatePercentageAsync((int)suggestion, CancellationToken.None);
    }

    private async Task DownloadUpdateAsync()
    {
        try
        {
            // The first call stores the Electron download task; any later call awaits that same
            // task instead of starting another download.
            if (_downloadUpdatesTask == null)
            {
                Log.Info("Starting update download...");
                _downloadUpdatesTask = Electron.AutoUpdater.DownloadUpdateAsync();
                var result = await _downloadUpdatesTask;
                Log.Info("Finished update download, result: [ {0} ]", result);
            }
            else
            {
                Log.Info("Will use the result of the first update download task.");
                await _downloadUpdatesTask.WaitAsync(CancellationToken.None);
            }
        }
        catch (Exception e)
        {
            Log.Error($"Error occured while downloading update: {e}");
        }
    }

    /// <summary>
    /// Puts the notes for updateInfo.Version first, described by the short release date and the
    /// total size in megabytes, followed by the other versions newest first. Returns empty when the
    /// info is null, no notes exist, none match the version, or parsing throws; in the last case
    /// the raw notes are logged.
    /// </summary>
    private static IEnumerable<FEParagraph> GetReleaseInformationFromUpdateInfo(UpdateInfo? updateInfo)
    {
        var result = new List<FEParagraph>();

        if (updateInfo is null)
        {
            return Enumerable.Empty<FEParagraph>();
        }

        try
        {
            var versionNotes = updateInfo.DeserializeReleaseNotes();
            if (versionNotes != null && versionNotes.Any())
            {
                var realNotes =
                    versionNotes.FirstOrDefault(vnotes => vnotes.Version == updateInfo.Version);
                if (realNotes != null)
                {
                    var currentVersionNotes = ReleaseNotesParser.CreateVersionNotes(updateInfo.Version, realNotes.Notes,
                        $"{DateTime.Parse(updateInfo.ReleaseDate):d} - {Math.Round(updateInfo.Files.Sum(file => file.Size) / 1_000_000)} MB");
                    result.Add(currentVersionNotes);

                    // Version.Parse compares numerically, so 1.10.0 sorts above 1.9.0; a note with
                    // an unparsable version throws into the catch below.
                    var otherVersionReleaseNotes = versionNotes.Except(new[] { realNotes }).OrderByDescending(vnotes => Version.Parse(vnotes.Version)).ToArray();
                    foreach (var versionNote in otherVersionReleaseNotes)
                    {
                        currentVersionNotes = ReleaseNotesParser.CreateVersionNotes(versionNote.Version, versionNote.Notes, string.Empty);
                        result.Add(currentVersionNotes);
                    }

                    return result;
                }
            }
        }
        catch (Exception e)
        {
            Log.Error(e, "Failed to parse release notes from update info:\n{0}", updateInfo.ReleaseNotes);
        }

        return Enumerable.Empty<FEParagraph>();
    }

    private static void SetRestartingToInstallUpdate()
    {
        RestartingToInstallUpdate = true;
    }
}
