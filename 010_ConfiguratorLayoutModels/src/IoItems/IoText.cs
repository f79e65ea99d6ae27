/*
 * Component subtype with no own members, used for IoItem's Text and DataMask.
 */
namespace Configurator.LayoutModels.IoItems;

public class IoText : Component
{
}
