/*
 * Binds the section named by SectionName, giving where firmware message tables are found and a
 * cloud cache folder.
 */
namespace Configurator.Shared.Configuration;

public class DebugTerminalSettings
{
    public const string SectionName = "DebugTerminalSettings";

    public FirmwareMessageTablesLocations FwMessageTablesLocations { get; set; }
    public string FwMessagesCloudCacheFolder { get; set; }
}

public class FirmwareMessageTablesLocations
{
    public string RootUrl { get; set; }
    public string LocalFolders { get; set; }
}
