using Configurator.Shared.Helpers.Enums.FileManagement;

namespace Configurator.Shared.Communication.Models.FileManagement;

/// <summary>
/// A certificate file found on the device.
/// </summary>
public record CertificateFileInfo(string Path, string FileName, FileManagementRequestParameterDownloadValue CertificateType,
    int TimeStamp, int FileSize);
