/*
 * Keeps layouts in an IMemoryCache keyed by ConfigurationOptions, with a queue of keys in
 * insertion order used to evict the oldest entry once a count limit is reached. Layouts are
 * deep-cloned via JSON both when stored and when read, so callers never share an instance with the
 * cache. Adds run under a lock with a check before and inside it, while reads take no lock.
 */
using System.Collections.Concurrent;
using Configurator.Core.Models;
using Configurator.Core.Options;
using Configurator.Shared.Extensions;
using Configurator.Shared.Models.LayoutModel;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Options;

namespace Configurator.Core.Providers
{
    public class InMemoryLayoutCache : ILayoutCache
    {
        private readonly IMemoryCache _memoryCache;
        /// <summary>
        /// Unbounded unless MaxInMemoryCacheItemCount is positive.
        /// </summary>
        private readonly int _maxLayoutCount = int.MaxValue;

        private readonly ConcurrentQueue<ConfigurationOptions> _cacheKeyOrder = new();
        private readonly object _lockObject = new();

        public InMemoryLayoutCache(IMemoryCache memoryCache, IOptions<CacheOptions> cacheOptions)
        {
            _memoryCache = memoryCache;
            var settings = cacheOptions.Value;
            if (settings.MaxInMemoryCacheItemCount > 0)
            {
                _maxLayoutCount = settings.MaxInMemoryCacheItemCount;
            }
        }

        public InMemoryLayoutCache(
            IMemoryCache memoryCache,
            CacheOptions cacheSettings,
            IEnumerable<KeyValuePair<ConfigurationOptions, Layout>> initialValues)
        {
            _memoryCache = memoryCache;
            if (cacheSettings.MaxInMemoryCacheItemCount > 0)
            {
                _maxLayoutCount = cacheSettings.MaxInMemoryCacheItemCount;
            }

            // Seeding stops after _maxLayoutCount items, so the rest of the sequence is never
            // enumerated and those files are never read.
            var index = 0;
            foreach (var (key, value) in initialValues)
            {
                if (index >= _maxLayoutCount)
                {
                    return;
                }

                AddLayout(key, value);
                index++;
            }
        }

        public Task<Layout?> TryGetLayoutAsync(ConfigurationOptions key)
        {
            Layout? result = null;
            // A miss returns null, including a key already evicted by the queue or by IMemoryCache
            // itself.
            if (_memoryCache.TryGetValue(key, out Layout cachedLayout))
            {
                result = cachedLayout!.DeepCloneViaJson();
            }

            return Task.FromResult(result);
        }

        public Task<bool> AddLayoutAsync(ConfigurationOptions key, Layout layout)
        {
            return Task.FromResult(AddLayout(key, layout));
        }

        private bool AddLayout(ConfigurationOptions key, Layout layout)
        {
            // Quick exit without the lock; the check is repeated inside because another thread may
            // add the same key in between.
            if (_memoryCache.TryGetValue(key, out _))
            {
                return false;
            }

            lock (_lockObject)
            {
                if (_memoryCache.TryGetValue(key, out _))
                {
                    return false;
                }

                // GetCurrentStatistics returns null unless statistics tracking is enabled, in
                // which case the count is taken as 0 and nothing is evicted; otherwise, e.g. limit
                // 3 with 3 entries removes the oldest queued key first.
                if ((_memoryCache.GetCurrentStatistics()?.CurrentEntryCount ?? 0) >= _maxLayoutCount)
                {
                    if (_cacheKeyOrder.TryDequeue(out var firstKey))
                    {
                        _memoryCache.Remove(firstKey);
                    }
                }

                _memoryCache.Set(key, layout.DeepCloneViaJson());
                _cacheKeyOrder.Enqueue(key);
            }

            return true;
        }
    }
}
