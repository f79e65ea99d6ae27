namespace Configurator.Shared.Communication.Models.FileManagement;

/// <summary>
/// Return codes of the device's ack/nack to one uploaded file packet.
/// </summary>
public enum FileDataUploadingResult : byte
{
    Success = 0,
    Finished = 1,
    CrcError = 2,
    DataError = 3,
}
