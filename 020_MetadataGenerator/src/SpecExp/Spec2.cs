/*
 * Maps a spec XML document: a Spec root with identity and version attributes, followed by optional
 * Remove and Add sections. Each section is a flat list of typed components, where the element name
 * picks which Component subtype is created. Both sections accept the same 23 element names in a
 * different order; the order of the attributes does not matter, and items keep their document
 * order in the list.
 */
using MetadataGenerator.Base;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MetadataGenerator.SpecExp;

[XmlRoot("Spec")]
public sealed class Spec2
{
    [XmlAttribute("Id")]
    public int Id { get; set; }

    [XmlAttribute("Company")]
    public string? Company { get; set; }

    [XmlAttribute("Description")]
    public string? Description { get; set; }

    /// <summary>
    /// Parsed as a Guid, so a malformed value makes deserialization fail.
    /// </summary>
    [XmlAttribute("UUID")]
    public Guid UUID { get; set; }

    /// <summary>
    /// Version and MinSoftwareVersion keep these defaults when the attributes are absent from the
    /// XML.
    /// </summary>
    [XmlAttribute("Version")]
    public int Version { get; set; } = 1;

    [XmlAttribute("MinSoftwareVersion")]
    public string MinSoftwareVersion { get; set; } = "1.0";

    /// <summary>
    /// Written as child elements named Remove and Add after the properties; the XmlRoot names on
    /// their types apply only when they are the document root.
    /// </summary>
    public RemoveComponents? Remove { get; set; }

    public AddComponents? Add { get; set; }
}

/// <summary>
/// Both section types implement IWithComponentsList, so code can handle removals and additions
/// through one interface.
/// </summary>
[XmlRoot("Remove")]
public sealed class RemoveComponents : IWithComponentsList
{
    /// <summary>
    /// An element not named here is not added to the list, because XmlSerializer skips unknown
    /// elements.
    /// </summary>
    [XmlElement("NumberInput", typeof(NumberInput))]
    [XmlElement("Collection", typeof(Collection))]
    [XmlElement("DropDownList", typeof(DropDownList))]
    [XmlElement("Placeholder", typeof(Placeholder))]
    [XmlElement("Geozones", typeof(Geozones))]
    [XmlElement("List", typeof(List))]
    [XmlElement("TextBox", typeof(TextBox))]
    [XmlElement("TextBoxDomain", typeof(TextBoxDomain))]
    [XmlElement("GroupBox", typeof(GroupBox))]
    [XmlElement("TableControl", typeof(TableControl))]
    [XmlElement("Bluetooth", typeof(Bluetooth))]
    [XmlElement("Bluetooth40", typeof(Bluetooth40))]
    [XmlElement("Rs232Rs485", typeof(Rs232Rs485))]
    [XmlElement("IOItem", typeof(IOItem))]
    [XmlElement("Dallas", typeof(Dallas))]
    [XmlElement("AveragingConstant", typeof(AveragingConstant))]
    [XmlElement("ViewConfiguration", typeof(ViewConfiguration))]
    [XmlElement("Rule", typeof(Rule))]
    [XmlElement("CustomButton", typeof(CustomButton))]
    [XmlElement("Lls", typeof(Lls))]
    [XmlElement("Group", typeof(Group))]
    [XmlElement("IO", typeof(IO))]
    [XmlElement("Column", typeof(Column))]
    public List<Component>? Components { get; set; }
}

[XmlRoot("Add")]
public sealed class AddComponents : IWithComponentsList
{
    [XmlElement("List", typeof(List))]
    [XmlElement("GroupBox", typeof(GroupBox))]
    [XmlElement("TextBox", typeof(TextBox))]
    [XmlElement("TextBoxDomain", typeof(TextBoxDomain))]
    [XmlElement("Placeholder", typeof(Placeholder))]
    [XmlElement("Geozones", typeof(Geozones))]
    [XmlElement("TableControl", typeof(TableControl))]
    [XmlElement("IOItem", typeof(IOItem))]
    [XmlElement("Collection", typeof(Collection))]
    [XmlElement("NumberInput", typeof(NumberInput))]
    [XmlElement("DropDownList", typeof(DropDownList))]
    [XmlElement("Dallas", typeof(Dallas))]
    [XmlElement("AveragingConstant", typeof(AveragingConstant))]
    [XmlElement("Bluetooth", typeof(Bluetooth))]
    [XmlElement("Bluetooth40", typeof(Bluetooth40))]
    [XmlElement("Rs232Rs485", typeof(Rs232Rs485))]
    [XmlElement("IO", typeof(IO))]
    [XmlElement("Column", typeof(Column))]
    [XmlElement("CustomButton", typeof(CustomButton))]
    [XmlElement("Lls", typeof(Lls))]
    [XmlElement("ViewConfiguration", typeof(ViewConfiguration))]
    [XmlElement("Rule", typeof(Rule))]
    [XmlElement("Group", typeof(Group))]
    public List<Component>? Components { get; set; }
}
