/*
 * Turns one download data reply into a DownloadChunk: the first 4 payload bytes give the chunk Id
 * as an unsigned integer, and the rest, up to PayloadLength, are copied as the chunk body.
 */
using Configurator.Base.Converters;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

public sealed class FileDownloadChunkParser
{
    private readonly AdvancedResponse _response;

    public FileDownloadChunkParser(AdvancedResponse response)
    {
        _response = response;
    }

    public Result<DownloadChunk> GetValue()
    {
        if (_response == null || !_response.IsValid)
            return Result.Fail<DownloadChunk>(Resources.InvalidResponse);

        // PayloadLength, not the array length, bounds the body, so array bytes past it are
        // ignored; a PayloadLength of exactly 4 yields an empty chunk.
        if (_response.Payload == null || _response.PayloadLength < 4 ||
            _response.Payload.Length < _response.PayloadLength)
            return Result.Fail<DownloadChunk>(Resources.InvalidResponse);

        var converterInt = ByteToValueConverterFactory.Default.Get<UInt32>();

        var idBytes = new byte[4];
        Buffer.BlockCopy(_response.Payload, 0, idBytes, 0, 4);
        var id = (UInt32)converterInt.Convert(idBytes);

        var chunkBytes = new byte[_response.PayloadLength - 4];
        Buffer.BlockCopy(_response.Payload, 4, chunkBytes, 0, chunkBytes.Length);

        return Result.Ok(new DownloadChunk(id, chunkBytes));
    }
}
