using System.IO;
using Microsoft.Extensions.Hosting;
using NLog;
using NLog.Targets;

namespace Configurator.Core.Services.BackgroundServices;

/// <summary>
/// Deletes log files older than the retention period from the folders NLog's file targets write
/// to, at start and once a day after that.
/// </summary>
public class LogCleaner : BackgroundService
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Files last written more than 30 days before the run are deleted.
    /// </summary>
    internal static readonly TimeSpan Retention = TimeSpan.FromDays(30);
    private static readonly TimeSpan Interval = TimeSpan.FromDays(1);

    protected override async Task ExecuteAsync(CancellationToken stoppingToken)
    {
        while (!stoppingToken.IsCancellationRequested)
        {
            foreach (var directory in GetLogDirectories())
            {
                DeleteOldFiles(directory, DateTime.UtcNow - Retention);
            }

            // ContinueWith swallows the cancellation, so a stop ends the loop quietly instead of
            // ExecuteAsync throwing.
            await Task.Delay(Interval, stoppingToken).ContinueWith(_ => { }, CancellationToken.None);
        }
    }

    internal static IEnumerable<string> GetLogDirectories()
    {
        var logEvent = LogEventInfo.CreateNullEvent();
        // The file name is rendered with an empty event, and its folder is taken from the full
        // path. Folders that do not exist are skipped. Distinct cleans a folder shared by several
        // targets only once.
        return (LogManager.Configuration?.AllTargets ?? [])
            .OfType<FileTarget>()
            .Select(target => Path.GetDirectoryName(Path.GetFullPath(target.FileName.Render(logEvent))))
            .Where(Directory.Exists)
            .Distinct();
    }

    internal static void DeleteOldFiles(string directory, DateTime olderThanUtc)
    {
        // Subfolders are included and only *.log files are touched. A file that cannot be read or
        // deleted is logged and skipped, and the rest still run.
        foreach (var file in Directory.EnumerateFiles(directory, "*.log", SearchOption.AllDirectories))
        {
            try
            {
                if (File.GetLastWriteTimeUtc(file) < olderThanUtc)
                {
                    File.Delete(file);
                }
            }
            catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
            {
                Logger.Warn(ex, $"Could not delete old log file `{file}`");
            }
        }
    }
}
