/*
 * Component subtype with no own members, used for IoItem's levels and TimeInterval.
 */
namespace Configurator.LayoutModels.IoItems;

public class IoLevel : Component
{
}
