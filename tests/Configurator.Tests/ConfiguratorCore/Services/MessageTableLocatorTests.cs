using Communication.Debug;
using Configurator.Core.Services.PortTracking;
using Configurator.Shared.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Configurator.Tests.ConfiguratorCore.Services;

public class MessageTableLocatorTests
{
    [Fact]
    public async Task A_builds_table_is_found_in_a_local_folder_by_version_and_time_and_another_build_has_none()
    {
        var folder = Directory.CreateTempSubdirectory().FullName;
        // Both entries share a version and build time; the one marked invalid must be skipped in
        // favour of the valid one.
        File.WriteAllText(Path.Combine(folder, "manifest.json"), """
            {"messageTables":[
              {"buildVersion":"03.28","buildTime":"2026-01-02","cpuId":7,"messageFilePath":"old.txt","valid":false},
              {"buildVersion":"03.28","buildTime":"2026-01-02","cpuId":7,"messageFilePath":"t/03.28.txt","valid":true}]}
            """);
        Directory.CreateDirectory(Path.Combine(folder, "t"));
        // "0x10" is read as hex, 16; a format may itself contain ";", since only the first one
        // ends the id; a line with no id is skipped.
        File.WriteAllText(Path.Combine(folder, "t", "03.28.txt"), "7;Speed {0} km/h\n0x10;Fix; {0} satellites\nnot a message\n");
        var settings = new DebugTerminalSettings { FwMessageTablesLocations = new FirmwareMessageTablesLocations { LocalFolders = folder } };
        var httpClients = new ServiceCollection()
            .AddHttpClient("FwMessageTables", client => client.BaseAddress = new Uri("http://127.0.0.1:9/")).Services.BuildServiceProvider().GetRequiredService<IHttpClientFactory>();
        var locator = new MessageTableLocator(httpClients, settings, folder);

        var table = await locator.LocateAsync(new MessageTableInfo("03.28", "2026-01-02", 0), default);

        Assert.True(table.TryGetFormat(7, out var speed));
        Assert.True(table.TryGetFormat(16, out var fix));
        Assert.Equal(("Speed {0} km/h", "Fix; {0} satellites"), (speed, fix));
        Assert.Null(await locator.LocateAsync(new MessageTableInfo("03.28", "2026-01-02", 8), default));
        // Another build version finds nothing, even though a local folder is set.
        Assert.Null(await locator.LocateAsync(new MessageTableInfo("03.29", "2026-01-02", 0), default));
        Directory.Delete(folder, true);
    }
}
