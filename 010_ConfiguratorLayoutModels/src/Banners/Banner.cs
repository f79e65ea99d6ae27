/*
 * Base banner model. When serialized as Banner, the JSON carries a "success", "info" or "error"
 * discriminator that selects the subclass.
 */
using System.Text.Json.Serialization;
using Configurator.LayoutModels.Localization;

namespace Configurator.LayoutModels.Banners;

[JsonDerivedType(typeof(SuccessBanner), "success")]
[JsonDerivedType(typeof(InfoBanner), "info")]
[JsonDerivedType(typeof(ErrorBanner), "error")]
public class Banner : Localized
{
    /// <summary>
    /// A plain Banner never sets this, so it reads as Success, the enum's zero value; each subclass
    /// overrides it with a fixed kind.
    /// </summary>
    public virtual BannerType BannerType { get; }
}
