namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

/// <summary>
/// One numbered piece of a file the device sends.
/// </summary>
public class DownloadChunk
{
    public DownloadChunk(uint id, byte[] chunckBytes)
    {
        Id = id;
        ChunckBytes = chunckBytes;
    }

    public uint Id { get; }

    public byte[] ChunckBytes { get; }

    public int Length => ChunckBytes.Length;
}
