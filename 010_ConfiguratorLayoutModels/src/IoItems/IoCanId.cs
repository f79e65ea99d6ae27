/*
 * Component subtype used for IoItem.CanId; it adds no members.
 */
namespace Configurator.LayoutModels.IoItems;

public class IoCanId : Component
{
}
