/*
 * Component subtype with no own members, used for IoItem's Priority and EventOnly.
 */
namespace Configurator.LayoutModels.IoItems;

public class IoPriority : Component
{
}
