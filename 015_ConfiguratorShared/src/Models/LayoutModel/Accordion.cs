using Configurator.LayoutModels.Localization;

namespace Configurator.Shared.Models.LayoutModel;

/// <summary>
/// Adds only LocalizationId to the Localized base.
/// </summary>
public class Accordion : Localized
{
    public string LocalizationId { get; set; }
}
