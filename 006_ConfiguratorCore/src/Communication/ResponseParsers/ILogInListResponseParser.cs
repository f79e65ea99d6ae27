/*
 * Converts raw byte-array entries into a collection of ulong identifiers.
 */
namespace Configurator.Core.Communication.ResponseParsers;

public interface ILogInListResponseParser
{
    ICollection<ulong> ParseIds(IEnumerable<byte[]> ids);
}
