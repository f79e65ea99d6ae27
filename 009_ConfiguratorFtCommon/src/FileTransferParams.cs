namespace Configurator.FtCommon;

/// <summary>
/// The terms of one file download as the device agreed to them.
/// </summary>
public sealed class FileTransferParams
{
    public int FileSize { get; init; }
    public int ChunkSize { get; init; }
    public int ChunksExpected { get; init; }
    /// <summary>
    /// How many bytes the device sends before it waits for an ack.
    /// </summary>
    public int BytesBeforeNextAck { get; init; }
}
