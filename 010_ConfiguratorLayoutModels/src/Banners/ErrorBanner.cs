/*
 * Banner whose BannerType is always Error; everything else comes from Banner.
 */
using Configurator.Shared.Web;

namespace Configurator.LayoutModels.Banners;

public class ErrorBanner : Banner
{
    public override BannerType BannerType => BannerType.Error;
}
