using Configurator.Base.Converters;

namespace Configurator.Core.Communication.ResponseParsers;

/// <summary>
/// Reads each id as a big-endian 64-bit number, the byte order of the STP protocol.
/// </summary>
public class LogInListResponseParser : ILogInListResponseParser
{
    public const int IdLength = sizeof(ulong);

    public ICollection<ulong> ParseIds(IEnumerable<byte[]> ids)
    {
        return ids.Select(id => EndianBitConverter.Big.ToUInt64(id, 0)).ToList();
    }
}
