using Configurator.Core.Mappers;
using Configurator.Core.Models;
using Configurator.Core.Options;
using Configurator.Shared.Extensions;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Web;
using MetadataGenerator;
using Microsoft.Extensions.Options;

namespace Configurator.Core.Providers
{
    /// <summary>
    /// Builds layouts from metadata. Layouts not built for a connected device depend only on their
    /// configuration options, so those are kept in the layout cache while CacheOptions enables it.
    /// </summary>
    public class CachingLayoutProvider
    {
        private readonly ILayoutProvider _layoutProvider;
        private readonly ILayoutMapper _layoutMapper;
        private readonly ILayoutCache _layoutCache;
        private readonly bool _enableCache;

        public CachingLayoutProvider(ILayoutProvider layoutProvider, ILayoutMapper layoutMapper, ILayoutCache layoutCache, IOptions<CacheOptions> cacheOptions)
        {
            _layoutProvider = layoutProvider;
            _layoutMapper = layoutMapper;
            _layoutCache = layoutCache;
            _enableCache = cacheOptions.Value.EnableCache;
        }

        public async Task<Result<Layout>> GetLayoutAsync(ConfigurationOptions options, DeviceOptions deviceOptions = null, bool isDownloaded = false)
        {
            var useCache = isDownloaded && _enableCache;
            if (useCache && await _layoutCache.TryGetLayoutAsync(options) is { } cachedLayout)
            {
                return Result.Ok(cachedLayout);
            }

            // Without a readable version the generator picks the latest software.
            var softwareVersion = Version.TryParse(options.ConfigurationVersion, out var version) ? version : null;
            var metadataResult = _layoutProvider.Provide(options.HardwareVersion, softwareVersion, options.SpecId, deviceOptions?.Features);
            if (metadataResult.IsFailure)
            {
                return Result.Fail<Layout>(metadataResult.Error);
            }

            var layoutResult = await _layoutMapper.MapLayoutWithMetadataAsync(metadataResult.Value);
            if (layoutResult.IsSuccess && useCache)
            {
                // The caller changes the layout it gets, so the cache keeps a copy of its own.
                await _layoutCache.AddLayoutAsync(options, layoutResult.Value.DeepCloneViaJson());
            }

            return layoutResult;
        }
    }
}
