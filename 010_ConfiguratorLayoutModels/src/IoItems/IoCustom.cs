/*
 * Component with an extra Offset; IoItem.CustomOptions holds a list of these.
 */
namespace Configurator.LayoutModels.IoItems;

public class IoCustom : Component
{
    public int Offset { get; set; }
}
