/*
 * An item that reports its validity and yields its file bytes.
 */
namespace Configurator.Shared.Communication.Responses.AdvancedResponses.Parsers;

public interface IDownloadItem
{
    byte[] GetFileBytes();
    bool IsValid();
}
