namespace Configurator.Shared.Publishing;

/// <summary>
/// Describes the published message tables for one platform.
/// </summary>
public class MessageTablesManifest
{
    public int Version { get; set; }
    public string? Platform { get; set; }
    /// <summary>
    /// A JSON without the list leaves this null. MessageTablesLocalCacheInfo starts it as an empty
    /// list.
    /// </summary>
    public List<MessageTablePublishInfo>? MessageTables { get; set; }
}

public class MessageTablePublishInfo
{
    /// <summary>Index of release version assigned on release</summary>
    public int ReleaseId { get; set; }

    /// <summary>Release version</summary>
    public string? Version { get; set; }

    /// <summary>Device type id</summary>
    public string? Type { get; set; }

    /// <summary>Spec id of terminal</summary>
    public int SpecId { get; set; }

    public int CpuId { get; set; }
    public string? BuildVersion { get; set; }
    public string? BuildTime { get; set; }

    /// <summary>
    /// Path to message file with columns and rows of new value of parameter Id (021BC) and old value of parameter Id (022C5) parameter 1B912
    /// </summary>
    public string? MessageFilePath { get; set; }

    public bool Valid { get; set; }
}
