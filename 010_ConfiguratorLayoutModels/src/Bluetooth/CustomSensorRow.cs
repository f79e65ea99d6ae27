/*
 * One row of a custom sensor table: a component list plus one optional Component slot per column,
 * all null until set.
 */
namespace Configurator.LayoutModels.Bluetooth;

public class CustomSensorRow
{
    public List<Component>? Components { get; set; }
    public Component? Action { get; set; }
    public Component? DataOffset { get; set; }
    public Component? DataSize { get; set; }
    public Component? DataType { get; set; }
    public Component? Endianess { get; set; }
    public Component? Io { get; set; }
    public Component? Match { get; set; }
    public Component? Multiplier { get; set; }
    public Component? Offset { get; set; }
}
