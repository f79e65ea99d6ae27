using Configurator.Tests.ConfiguratorCore.Services;
using Xunit;

namespace Configurator.Tests.ConfiguratorReact;

/// <summary>
/// The auto update's jobs that answer without Electron.
/// </summary>
public sealed class AutoUpdateTests
{
    [Fact]
    public async Task Until_an_update_is_found_the_release_notes_are_the_embedded_ones()
    {
        var directory = Directory.CreateTempSubdirectory().FullName;
        using (var host = CoreServices.Build(directory))
        using (var client = host.CreateClient())
        {
            // The session cookie from this call is needed, because without it the API answers 401.
            await client.GetAsync("/api/authenticate?token=x");

            var notes = await client.GetStringAsync("/api/en/autoupdate/releasenotes");

            Assert.Contains("\"text\":\"1.0.0\"", notes);
            Assert.Contains("\"text\":\"First release.\"", notes);
        }

        // The directory is deleted only after the host and client are disposed.
        Directory.Delete(directory, true);
    }
}
