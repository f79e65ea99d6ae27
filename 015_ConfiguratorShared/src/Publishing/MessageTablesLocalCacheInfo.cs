/*
 * The constructor starts the cache with an empty ETag and an empty table list, so neither is null.
 */
namespace Configurator.Shared.Publishing;
public class MessageTablesLocalCacheInfo
{
    public MessageTablesLocalCacheInfo()
    {
        ETag = string.Empty;
        Manifest = new MessageTablesManifest { MessageTables = [] };
    }

    public string ETag { get; set; }

    public MessageTablesManifest Manifest { get; set; }
}
