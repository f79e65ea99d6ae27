/*
 * Banner whose BannerType is always Success; everything else comes from Banner.
 */
namespace Configurator.LayoutModels.Banners;

public class SuccessBanner : Banner
{
    public override BannerType BannerType => BannerType.Success;
}
