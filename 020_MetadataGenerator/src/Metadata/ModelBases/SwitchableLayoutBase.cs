using MetadataGenerator.Base;
using MetadataGenerator.Metadata.ModelBases;
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata.ModelBases;

/// <summary>
/// Данные о layout, содержащего внутри себя layout. Например: Block { GroupBox { Parameter, Parameter }}
/// </summary>
public abstract class SwitchableLayoutBase : LayoutBase
{
    /// <summary>
    /// Parameter id of the component that switches this layout on and off; 0 when none.
    /// </summary>
    [XmlAttribute]
    public int SwitchId { get; set; }

    /// <summary>
    /// Geozone field name of the switch, used instead of a parameter id.
    /// </summary>
    [XmlAttribute]
    public string? DynamicSwitchId { get; set; }

    [XmlIgnore]
    public Component? SwitchComponent { get; set; }

    public void SetupSwitch(Component? switchComponent) => SwitchComponent = switchComponent;
}
