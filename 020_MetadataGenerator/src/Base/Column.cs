/*
 * A NestedComponent with an optional group name written as an XML attribute.
 */
using System.Xml.Serialization;

namespace MetadataGenerator.Base;

public class Column : NestedComponent
{
    [XmlAttribute]
    public string? GroupName { get; set; }
}
