/*
 * Extends IDependable with a disabled tooltip and a go-to tooltip key.
 */
namespace Configurator.LayoutModels.Disablable;

public interface IDisablable : IDependable
{
    DisabledTooltip? DisabledTooltip { get; set; }

    string? GoToTooltip { get; set; }
}
