namespace Configurator.Shared.Communication.Models.FileManagement;

/// <summary>
/// The dump files the device holds.
/// </summary>
public class FileDumpStructure
{
    public List<FilePath> FilePaths { get; set; } = new();
}
