/*
 * Component that adds Offset, used for IoItem's Operand, CanType and CanSrc.
 */
namespace Configurator.LayoutModels.IoItems;

public class IoOperand : Component
{
    public int Offset { get; set; }
}
