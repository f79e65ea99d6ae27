using Configurator.Core.Models;
using Configurator.Core.Options;
using Configurator.Core.Providers;
using Configurator.Shared.Configuration.ConfigurationInfo;
using Configurator.Shared.Models.LayoutModel;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Xunit;

namespace Configurator.Tests.ConfiguratorCore;

public sealed class LayoutCacheTests : IDisposable
{
    /// <summary>
    /// A unique folder per test instance, so file caches from parallel tests or earlier runs do not
    /// share entries.
    /// </summary>
    private readonly string _directory = Path.Combine(Path.GetTempPath(), "layout-cache-tests-" + Guid.NewGuid());
    private readonly IOptions<CacheOptions> _options = Options.Create(new CacheOptions { EnableCache = true });
    private readonly ConfigurationOptions _key = new("FMB920", 1, "03.28.01");

    public static TheoryData<string> Caches => new() { "memory", "file", "hybrid" };

    [Theory]
    [MemberData(nameof(Caches))]
    public async Task A_cache_returns_the_layout_it_was_given_and_misses_other_keys(string kind)
    {
        var cache = Create(kind);

        Assert.True(await cache.AddLayoutAsync(_key, new Layout { Title = "Basic", MenuItems = [new MenuItem { LocalizationKey = "System" }] }));
        // A second add under the same key returns false and leaves the first layout in place, as
        // the read below shows.
        Assert.False(await cache.AddLayoutAsync(_key, new Layout()));

        var cached = await cache.TryGetLayoutAsync(_key);
        Assert.Equal(("Basic", "System"), (cached.Title, cached.MenuItems.Single().LocalizationKey));
        // A key that differs only in SpecId must miss.
        Assert.Null(await cache.TryGetLayoutAsync(_key with { SpecId = 2 }));
    }

    [Fact]
    public async Task The_file_cache_finds_what_an_earlier_run_stored()
    {
        // Two separate instances share the folder, so the second one can only find the layout on
        // disk.
        await Create("file").AddLayoutAsync(_key, new Layout { Title = "Basic" });

        Assert.Equal("Basic", (await Create("file").TryGetLayoutAsync(_key)).Title);
    }

    private ILayoutCache Create(string kind)
    {
        // An absolute ApplicationDirectory puts the cache under the test's own folder.
        var configuration = new ConfigurationBuilder()
            .AddInMemoryCollection(new Dictionary<string, string> { ["ApplicationDirectory"] = _directory })
            .Build();
        // Each call gets a fresh MemoryCache, so nothing carries over in memory between instances.
        var memoryCache = new MemoryCache(new MemoryCacheOptions { TrackStatistics = true });
        return kind switch
        {
            "memory" => new InMemoryLayoutCache(memoryCache, _options),
            "file" => new FileLayoutCache(configuration, _options, new ConfigurationsInfo()),
            _ => new HybridLayoutCache(memoryCache, configuration, _options, new ConfigurationsInfo())
        };
    }

    public void Dispose()
    {
        // The memory cache writes no files, so the folder may never have been created.
        if (Directory.Exists(_directory))
        {
            Directory.Delete(_directory, true);
        }
    }
}
