/*
 * Cache settings: an on/off switch plus item limits for the memory and file caches, defaulting to
 * off and zero.
 */
namespace Configurator.Core.Options
{
    public class CacheOptions
    {
        public bool EnableCache { get; set; }

        public int MaxInMemoryCacheItemCount { get; set; }

        public int MaxFileCacheItemCount { get; set; }
    }
}
