namespace Configurator.Shared.Communication.Models.FileManagement;

/// <summary> Model containing filename and bytes of file </summary>
/// <param name="FileName"> File name of the file </param>
/// <param name="Bytes"> Bytes of the file </param>
public readonly record struct DownloadedFile(string FileName, byte[] Bytes);
