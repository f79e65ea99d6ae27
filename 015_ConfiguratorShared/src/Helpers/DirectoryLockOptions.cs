namespace Configurator.Shared.Helpers;

/// <summary>
/// Two independent switches, one for the start of the lock and one for dispose.
/// </summary>
public record DirectoryLockOptions(bool CreateDirectoryIfNotExists, bool DeleteDirectoryOnDispose);
