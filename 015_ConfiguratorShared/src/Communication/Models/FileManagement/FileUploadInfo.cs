namespace Configurator.Shared.Communication.Models.FileManagement;

/// <summary>
/// How a file is cut into packets for upload, and how many packets the device takes before it
/// acknowledges (0: only the last one).
/// </summary>
public record FileUploadInfo(int ExpectedDataPackets, int PayloadChunkSize, byte NumberOfPacketsBeforeAck);
