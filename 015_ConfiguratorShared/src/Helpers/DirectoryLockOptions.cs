namespace Configurator.Shared.Helpers;

public class DirectoryLockOptions
{
    public bool CreateDirectoryIfNotExists { get; set; }

    public bool DeleteDirectoryOnDispose { get; set; }
}
