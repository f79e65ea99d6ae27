using System.Diagnostics.CodeAnalysis;

namespace Configurator.Shared.Helpers;

/// <summary>
/// Provides standard file manipulation functions.
/// </summary>
public static class FileSystemHelpers
{
    private static readonly char[] InvalidFileNameChars = Path.GetInvalidFileNameChars();
        
    /// <summary>
    /// Removes rather than replaces characters, so a name made only of invalid characters becomes
    /// an empty string.
    /// </summary>
    public static string StripInvalidFileNameChars(string fileName) =>
        new(fileName.Where(ch => !InvalidFileNameChars.Contains(ch)).ToArray());
    
    /// <summary>
    /// Copies specified directory.
    /// </summary>
    /// <param name="sourceDir">Source directory.</param>
    /// <param name="destinationDir">Destination directory</param>
    /// <param name="recursive">Copy recursively.</param>
    /// <param name="copyProgressCallback">A delegate that will be involved just before copying file.</param>
    /// <exception cref="DirectoryNotFoundException">If source directory is not found.</exception>
    [return: NotNull]
    public static IEnumerable<string> CopyDirectory([NotNull] string sourceDir, [NotNull] string destinationDir, bool recursive, Action<FormattableString> copyProgressCallback)
        => CopyDirectoryImpl(sourceDir, destinationDir, recursive, copyProgressCallback).ToArray();

    [return: NotNull]
    private static IEnumerable<string> CopyDirectoryImpl([NotNull] string sourceDir, [NotNull] string destinationDir, bool recursive, Action<FormattableString> copyProgressCallback)
    {
        var dir = new DirectoryInfo(sourceDir);

        if (!dir.Exists)
            throw new DirectoryNotFoundException("Source directory not found: " + dir.FullName);

        // Subdirectories are listed before the destination is created, so a destination inside the
        // source is not itself copied.
        DirectoryInfo[] dirs = dir.GetDirectories();

        Directory.CreateDirectory(destinationDir);

        foreach (FileInfo file in dir.GetFiles())
        {
            string targetFilePath = Path.Combine(destinationDir, file.Name);
            copyProgressCallback?.Invoke($"Copying `{file.FullName}`\n     -> `{targetFilePath}`");
            // CopyTo without overwrite throws if the target file already exists.
            file.CopyTo(targetFilePath);
            yield return targetFilePath;
        }

        if (recursive)
        {
            foreach (DirectoryInfo subDir in dirs)
            {
                string newDestinationDir = Path.Combine(destinationDir, subDir.Name);
                // Subdirectory copies run eagerly, and their file paths are yielded, so the
                // result lists files at every level.
                foreach (string copiedPath in CopyDirectory(subDir.FullName, newDestinationDir, true, copyProgressCallback))
                {
                    yield return copiedPath;
                }
            }
        }
    }
}
