using Configurator.Base.Converters;
using Configurator.Shared.Communication.Models.FileManagement;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

/// <summary>
/// The device's answer to one file packet: the return code (a FileDataUploadingResult) and the
/// big-endian 4-byte number of the packet to send again.
/// </summary>
public sealed class FileDataAckNackPacketParser(AdvancedResponse response)
{
    public Result<FileDataAckNackInfo> GetValue()
    {
        if (response is not { IsValid: true } || response.PayloadLength < 5)
            return Result.Fail<FileDataAckNackInfo>(Resources.InvalidResponse);

        return Result.Ok(new FileDataAckNackInfo(response.Payload[0], EndianBitConverter.Big.ToInt32(response.Payload, 1)));
    }
}
