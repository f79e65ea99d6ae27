using MetadataGenerator.Metadata.ModelBases;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata;

/// <summary>
/// Фрейм на LayoutEditor
/// </summary>
public class Frame : SwitchableLayoutBase
{
    /// <summary>
    /// The class remarks list the accordion names that are known constants.
    /// </summary>
    [XmlAttribute]
    public string? AccordionName { get; set; }

    public Accordion? AccordionProperties { get; set; }

    [XmlAttribute]
    public string? IoContainerName { get; set; }

    public Accordion? IoContainerProperties { get; set; }

    /// <summary>
    /// Orientation is a string here, not the Orientation enum that Block uses. When the attribute
    /// is missing, the value is "Horizontal".
    /// </summary>
    [XmlAttribute]
    public string Orientation { get; set; } = "Horizontal";

    [XmlElement("Block")]
    public List<Block>? Blocks { get; set; }
    
    [XmlElement("LinkBox")]
    public List<LinkBox>? LinkBoxes { get; set; }

    /// <summary>
    /// Id параметра-флага, отвечающего за видимость фрейма
    /// </summary>
    [XmlAttribute]
    public string? VisibilityDependOnId { get; set; }

    /// <summary>
    /// Значения, при которых видимость фрейма имеет значение "true"
    /// </summary>
    [XmlAttribute]
    public string? VisibilityDependOnValues { get; set; }

    [XmlAttribute]
    public string? GoToTooltip { get; set; }
}
