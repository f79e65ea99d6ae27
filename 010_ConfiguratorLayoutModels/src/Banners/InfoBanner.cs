/*
 * Banner whose BannerType is always Info; everything else comes from Banner.
 */
namespace Configurator.LayoutModels.Banners;

public class InfoBanner : Banner
{
    public override BannerType BannerType => BannerType.Info;
}
