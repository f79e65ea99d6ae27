namespace Configurator.FtCommon;

/// <summary>
/// Progress of one file download: the bytes received so far and when the device next waits for
/// an ack.
/// </summary>
public sealed class DownloadState
{
    private readonly FileTransferParams _transferParams;

    public DownloadState(FileTransferParams transferParams)
    {
        _transferParams = transferParams;
    }

    public List<byte> ReceivedBytes { get; } = new();

    /// <summary>
    /// Chunks received so far.
    /// </summary>
    public int ChunkNo { get; private set; }

    public bool IsCompleted => ReceivedBytes.Count >= _transferParams.FileSize;

    /// <summary>
    /// Set by the chunk that brings the bytes since the last ack up to the agreed count.
    /// </summary>
    public bool NeedToSendAck { get; private set; }

    /// <summary>
    /// The byte count of the last ack due.
    /// </summary>
    public int CurrentAckBytes { get; private set; }

    public int ExpectedChunkPayloadOffset => ReceivedBytes.Count;

    public void AddReceivedChunk(byte[] chunk)
    {
        ReceivedBytes.AddRange(chunk);
        ChunkNo++;
        NeedToSendAck = ReceivedBytes.Count - CurrentAckBytes >= _transferParams.BytesBeforeNextAck;
        if (NeedToSendAck)
        {
            CurrentAckBytes = ReceivedBytes.Count;
        }
    }
}
