using System.IO;
using NLog;

namespace Configurator.Shared.Helpers;

/// <summary>
/// Provides a way to block access to a directory.<br/>
/// This class is thread-safe.
/// </summary>
public class DirectoryLock : IDisposable
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
    public const string LockFileName = "directory.lock";
    private const int WaitBeforeLockCheckMs = 250;
    private const int WaitForLockTimeoutMs = 60_000;
    /// <summary>
    /// With 250 ms between checks this is 240 checks, so a held lock is waited on for about 60 s
    /// before the stale-lock check.
    /// </summary>
    private const int TimesToCheckForLock = WaitForLockTimeoutMs / WaitBeforeLockCheckMs;
    private readonly FileStream _lockFileStream;
    private readonly string _pathToLockFile;
    private readonly bool _deleteDirectoryOnDispose;
    private bool _disposed;

    private DirectoryLock(FileStream lockFileStream, string pathToLockFile, bool deleteDirectoryOnDispose)
    {
        _lockFileStream = lockFileStream;
        _pathToLockFile = pathToLockFile;
        _deleteDirectoryOnDispose = deleteDirectoryOnDispose;
    }

    /// <inheritdoc cref="DirectoryLock"/>
    /// <param name="directoryPath">Path to directory</param>
    /// <param name="cancellationToken">Optional cancellation token. Allows to cancel quering</param>
    /// <exception cref="ArgumentNullException"><paramref name="directoryPath"/> is empty </exception>
    /// <exception cref="ArgumentException"><paramref name="directoryPath"/> not a directory</exception>
    /// <exception cref="TimeoutException">Lock on directory is not removed before timeout</exception>
    public static async Task<DirectoryLock> CreateOrWaitAsync(string directoryPath, DirectoryLockOptions lockOptions = null, CancellationToken cancellationToken = default)
    {
        ValidateDirectory(directoryPath, lockOptions?.CreateDirectoryIfNotExists ?? false);
        cancellationToken.ThrowIfCancellationRequested();

        var pathToLockFile = Path.Combine(directoryPath, LockFileName);

        int timesCheckedLock = 0;
        // The lock file is created only if it does not exist yet, so of two callers that both see no
        // file here only one gets it and the other keeps waiting.
        FileStream lockFileStream;
        while (!TryCreateLockFile(pathToLockFile, cancellationToken, out lockFileStream))
        {
            if (timesCheckedLock >= TimesToCheckForLock)
            {
                // After the timeout a lock file older than ten minutes is removed and taken over;
                // a younger one ends in a timeout.
                if (TryRemoveStaleLock(pathToLockFile))
                {
                    continue;
                }

                throw new TimeoutException($"Waiting for lock exceeded {WaitForLockTimeoutMs / 1000}s");
            }

            // Cancellation during the wait surfaces as the exception thrown by Task.Delay.
            await Task.Delay(WaitBeforeLockCheckMs, cancellationToken);
            timesCheckedLock++;
        }

        // The open stream is held until Dispose.
        return new DirectoryLock(
            lockFileStream,
            pathToLockFile,
            lockOptions?.DeleteDirectoryOnDispose ?? false);
    }

    /// <inheritdoc cref="Dispose"/>
    public void Release() => Dispose();

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing && !_disposed)
        {
            // The stream is closed before the file is deleted so the delete is not blocked by this
            // handle.
            _lockFileStream?.Dispose();
            if (File.Exists(_pathToLockFile))
            {
                File.Delete(_pathToLockFile);
            }

            if (_deleteDirectoryOnDispose)
            {
                // Removes the whole locked directory and its contents, not just the lock file.
                Directory.Delete(Path.GetDirectoryName(_pathToLockFile), true);
            }

            _disposed = true;
        }
    }

    private static void ValidateDirectory(string directoryPath, bool createDirectoryIfNotExists)
    {
        if (string.IsNullOrWhiteSpace(directoryPath))
        {
            throw new ArgumentNullException(nameof(directoryPath));
        }

        if (Directory.Exists(directoryPath))
        {
            // A path that Directory.Exists accepts normally has the Directory attribute, so this
            // check rarely fails.
            if ((File.GetAttributes(directoryPath) & FileAttributes.Directory) != FileAttributes.Directory)
            {
                throw new ArgumentException("The specified path `" + directoryPath + "` is not a directory",
                    nameof(directoryPath));
            }
        }
        else
        {
            if (!createDirectoryIfNotExists)
            {
                throw new ArgumentException("The specified directory `" + directoryPath + "` does not exist",
                    nameof(directoryPath));
            }

            Directory.CreateDirectory(directoryPath);
        }
    }

    private static bool TryCreateLockFile(string pathToLockFile, CancellationToken cancellationToken, out FileStream lockFileStream)
    {
        lockFileStream = null;
        if (File.Exists(pathToLockFile))
        {
            return false;
        }

        cancellationToken.ThrowIfCancellationRequested();
        try
        {
            lockFileStream = new FileStream(pathToLockFile, FileMode.CreateNew, FileAccess.ReadWrite, FileShare.None);
            return true;
        }
        catch (IOException) when (File.Exists(pathToLockFile))
        {
            return false;
        }
    }

    private static bool TryRemoveStaleLock(string pathToLock)
    {
        // Creation time is used as the lock's age, so stale detection depends on the file system
        // keeping it.
        var lockCreated = File.GetCreationTimeUtc(pathToLock);

        if (lockCreated > DateTime.UtcNow.AddMinutes(-10)) // -10 min is a magic, But it's unlikely that synchronization will last longer because device memory is not that much
        {
            return false;
        }

        try
        {
            File.Delete(pathToLock);
            return true;
        }
        catch (Exception ex)
        {
            // A failed delete is logged and reported as not removed, which leads the caller to
            // throw the timeout.
            Logger.Error(ex, $"Failed to delete stale lock at {pathToLock} (created at {lockCreated:s})");
        }

        return false;
    }
}
