namespace Configurator.Shared.Communication.Models.FileManagement;

/// <summary>
/// Progress over several files: CurrentFile counts from 1.
/// </summary>
public record FileTransferStatus(int CurrentFile, int FilesCount);

/// <summary>
/// Progress within one file, in chunks.
/// </summary>
public record FileChunkTransferStatus(int CurrentChunk, int ChunksCount);
