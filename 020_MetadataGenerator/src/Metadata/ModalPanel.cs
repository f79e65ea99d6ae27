/*
 * XML shape of a modal panel: a border flag, typed components and plain parameters.
 */
using MetadataGenerator.Base;
using MetadataGenerator.Metadata.ModelBases;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata;

/// <summary>
/// Класс для компонета ModalPanel
/// </summary>
public class ModalPanel : LayoutBase
{
    [XmlAttribute]
    public bool Border { get; set; }

    /// <summary>
    /// Accepts six element names, each bound to its Component subtype; unlike in GroupPanel, this
    /// list stays null when none of these elements appears.
    /// </summary>
    [XmlElement("NumberInput", typeof(NumberInput))]
    [XmlElement("TextBox", typeof(TextBox))]
    [XmlElement("DropDownList", typeof(DropDownList))]
    [XmlElement("Collection", typeof(Collection))]
    [XmlElement("FileTransfer", typeof(FileTransfer))]
    [XmlElement("List", typeof(List))]
    public List<Component>? Components { get; set; }
    
    [XmlElement("Parameter")]
    public List<Parameter>? Parameters { get; set; }
}
