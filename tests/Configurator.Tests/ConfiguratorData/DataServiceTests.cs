using Configurator.Data;
using Configurator.Shared.Exceptions;
using Configurator.Shared.Models.Settings;
using Configurator.Shared.Options;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Xunit;

namespace Configurator.Tests.ConfiguratorData;

public sealed class DataServiceTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own directory, and Dispose removes it with everything in it.
    /// </summary>
    private readonly string _directory = Directory.CreateTempSubdirectory().FullName;

    public void Dispose() => Directory.Delete(_directory, true);

    private DataService Service(Guid sessionId)
    {
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?> { ["ApplicationDirectory"] = _directory }).Build();
        // A limit of two sessions, which the limit test runs into.
        var service = new DataService(new InMemoryDataStoreManager(configuration, Options.Create(new SessionOptions { MaxConcurrentSessions = 2 })));
        service.SetSessionId(sessionId);
        return service;
    }

    [Fact]
    public async Task A_users_settings_are_saved_read_back_and_kept_apart_per_session()
    {
        var alice = Guid.NewGuid();
        var service = Service(alice);

        await service.SetUserSettingsAsync(new UserSettings { PresetsPath = "/presets/alice" });
        // The same service moved to another session must see none of alice's settings.
        service.SetSessionId(Guid.NewGuid());

        Assert.Null((await service.GetUserSettingsAsync())!.PresetsPath);
        // A separate service built for alice's session still sees them.
        Assert.Equal("/presets/alice", (await Service(alice).GetUserSettingsAsync())!.PresetsPath);
    }

    [Fact]
    public async Task A_session_beyond_the_limit_is_refused()
    {
        var service = Service(Guid.NewGuid());
        await service.CreateSessionAsync(Guid.NewGuid());
        await service.CreateSessionAsync(Guid.NewGuid());

        // Two created sessions fill MaxConcurrentSessions = 2, so a third throws.
        await Assert.ThrowsAsync<SessionsExceededMaximumException>(() => service.CreateSessionAsync(Guid.NewGuid()));
    }
}
