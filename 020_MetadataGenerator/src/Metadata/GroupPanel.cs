/*
 * XML shape of a parameter group panel: border and orientation attributes, then typed child lists,
 * with switch behaviour inherited from SwitchableLayoutBase.
 */
using MetadataGenerator.Base;
using MetadataGenerator.Metadata.ModelBases;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata;

/// <summary>
/// Класс для компонента "Оформление группы параметров"
/// </summary>
/// <remarks>
///     Константы:<br/>
///     <b>GroupBox/@view</b>
///     <list type="bullet">
///         <item><description>row = В строку</description></item>     
///         <item><description>column = В столбец</description></item>
///     </list>
/// </remarks>
public class GroupPanel : SwitchableLayoutBase
{
    [XmlAttribute]
    public bool Border { get; set; }

    [XmlAttribute]
    public bool TopBorder { get; set; }

    [XmlAttribute]
    public bool Separator { get; set; }

    [XmlAttribute]
    public string? Orientation { get; set; }
    
    /// <summary>
    /// Each element name maps to its own Component subtype, and items sit directly under the panel
    /// with no wrapper element; XmlSerializer skips any element name not listed here. The list
    /// starts empty, so callers can add to it without a null check.
    /// </summary>
    [XmlElement("NumberInput", typeof(NumberInput))]
    [XmlElement("TextBox", typeof(TextBox))]
    [XmlElement("TextBoxDomain", typeof(TextBoxDomain))]
    [XmlElement("DropDownList", typeof(DropDownList))]
    [XmlElement("Collection", typeof(Collection))]
    [XmlElement("FileTransfer", typeof(FileTransfer))]
    [XmlElement("CertificateFileTransfer", typeof(CertificateFileTransfer))]
    [XmlElement("List", typeof(List))]
    public List<Component> Components { get; set; } = new List<Component>();
    
    [XmlElement("Parameter")]
    public List<Parameter>? Parameters { get; set; }

    /// <summary>
    /// Also starts empty, unlike Parameters, IoParameters and LinkBoxes, which stay null when their
    /// elements are absent.
    /// </summary>
    [XmlElement("IOItem")]
    public List<IOItem> IoItems { get; set; } = new List<IOItem>();

    [XmlElement("IoParameter")]
    public List<IoParameter>? IoParameters { get; set; }
    
    [XmlElement("LinkBox")]
    public List<LinkBox>? LinkBoxes { get; set; }

    [XmlElement("Label")]
    public Label? Label { get; set; }

    /// <summary>
    /// Excluded from XML; it exists only as an in-memory flag.
    /// </summary>
    [XmlIgnore]
    public bool RemoveGroupBox { get; set; }
}
