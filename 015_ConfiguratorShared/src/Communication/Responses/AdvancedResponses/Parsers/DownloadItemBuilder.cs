/*
 * Two IDownloadItem forms of a downloaded file's bytes: DownloadItemContainer wraps bytes already
 * held, while DownloadItemBuilder gathers numbered chunks fed through AddChunk. Once the number of
 * chunks equals the count given at construction, the builder concatenates them ordered by Id.
 * IsValid then requires that count, a byte length equal to the expected size and, for a nonzero
 * size, a matching Crc16 checksum.
 */
using Configurator.Base.Communication;
using Configurator.Base.Converters;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

public class DownloadItemContainer : IDownloadItem
{
    private readonly byte[] _fileBytes;

    public DownloadItemContainer(byte[] fileBytes)
    {
        _fileBytes = fileBytes;
    }

    public byte[] GetFileBytes() => _fileBytes;

    public bool IsValid()
    {
        return _fileBytes != null && _fileBytes.Any();
    }
}

public class DownloadItemBuilder : IDownloadItem
{
    private readonly UInt16 _crc;

    public uint ExpectedChunkCount { get; }

    private readonly uint _fileSize;

    private readonly List<DownloadChunk> _chunks = new List<DownloadChunk>();

    private byte[] _fileBytes = [];

    public DownloadItemBuilder(uint expectedPacketsCount, uint fileSize, byte[] crc)
    {
        ExpectedChunkCount = expectedPacketsCount;
        _fileSize = fileSize;
        // Only bytes 0 and 1 are read, big-endian: {0x12, 0x34} gives 0x1234.
        _crc = EndianBitConverter.Big.ToUInt16(crc, 0);
    }

    public byte[] GetFileBytes() => _chunks.Count != 0 ? _fileBytes : [];

    /// <summary>
    /// Explicit interface member, so it can be reached only through an IDownloadItem reference.
    /// </summary>
    bool IDownloadItem.IsValid()
    {
        return HaveAllChunks() && GetMissingChunksIndexes().Count == 0 && _fileBytes.Length == _fileSize &&
               (_fileSize == 0 || IsCrcValid());
    }

    public void AddChunk(DownloadChunk chunk)
    {
        _chunks.Add(chunk);
        // A chunk beyond the expected count makes the counts differ again, so no rebuild happens
        // and the earlier bytes stay.
        if (HaveAllChunks())
            BuildFile();
    }

    private void BuildFile()
    {
        var size = _chunks.Sum(x => x.Length);
        _fileBytes = new byte[size];
        var offset = 0;
        foreach (var chunk in _chunks.OrderBy(x => x.Id))
        {
            Buffer.BlockCopy(chunk.ChunckBytes, 0, _fileBytes, offset, chunk.Length);
            offset += chunk.Length;
        }
    }

    private bool IsCrcValid()
    {
        var calculatedCrc = Crc16.ComputeChecksum(_fileBytes);
        return calculatedCrc == _crc;
    }

    private bool HaveAllChunks()
    {
        return _chunks.Count == ExpectedChunkCount;
    }

    private List<int> GetMissingChunksIndexes()
    {
        var result = new List<int>();
        if (HaveAllChunks())
        {
            return result;
        }

        // Ids are expected to run from 1 to ExpectedChunkCount.
        for (var chunkIndex = 1; chunkIndex < ExpectedChunkCount + 1; chunkIndex++)
        {
            var missingChunk = _chunks.FirstOrDefault(chunk => chunk.Id == chunkIndex);
            if (missingChunk == null)
            {
                result.Add(chunkIndex);
            }
        }

        return result;
    }
}
