/*
 * Puts an in-memory cache in front of the file cache behind one ILayoutCache interface. On
 * construction the file cache loads its index and supplies up to MaxInMemoryCacheItemCount layouts
 * to seed memory; lookups then try memory first, then disk, and copy disk hits into memory.
 */
using Configurator.Core.Models;
using Configurator.Core.Options;
using Configurator.Shared.Configuration.ConfigurationInfo;
using Configurator.Shared.Models.LayoutModel;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;

namespace Configurator.Core.Providers
{
    public sealed class HybridLayoutCache : ILayoutCache
    {
        private readonly InMemoryLayoutCache _inMemoryCache;
        private readonly FileLayoutCache _fileCache;

        public HybridLayoutCache(
            IMemoryCache memoryCache,
            IConfiguration configuration,
            IOptions<CacheOptions> cacheOptions,
            ConfigurationsInfo configurationsInfo)
        {
            _fileCache = new FileLayoutCache(configuration, cacheOptions, configurationsInfo);
            // GetLayoutCacheItems is lazy, so its files are read only while the
            // InMemoryLayoutCache constructor enumerates them.
            var cachedItems = _fileCache
                .GetLayoutCacheItems(cacheOptions.Value.MaxInMemoryCacheItemCount);

            _inMemoryCache = new InMemoryLayoutCache(memoryCache, cacheOptions.Value, cachedItems);
        }

        public async Task<Layout?> TryGetLayoutAsync(ConfigurationOptions key)
        {
            var layout = await _inMemoryCache.TryGetLayoutAsync(key);
            if (layout != null)
            {
                return layout;
            }

            layout = await _fileCache.TryGetLayoutAsync(key);
            if (layout != null)
            {
                // Promoting the hit lets the next lookup for this key skip disk; if memory is full
                // this evicts the oldest in-memory entry.
                await _inMemoryCache.AddLayoutAsync(key, layout);
                return layout;
            }

            return null;
        }

        public async Task<bool> AddLayoutAsync(ConfigurationOptions key, Layout layout)
        {
            // The && short-circuits: if the memory add returns false because the key is already
            // there, the file cache is not written and false is returned.
            return await _inMemoryCache.AddLayoutAsync(key, layout) && await _fileCache.AddLayoutAsync(key, layout);
        }
    }
}
