namespace Configurator.Shared.Communication.Models.FileManagement;

/// <summary> Class containing both full and relative file path </summary>
/// <param name="FullPathToFile"> File full path from root </param>
/// <param name="RelativePathToFile"> File full path from file location </param>
public record FilePath(string FullPathToFile, string RelativePathToFile);
