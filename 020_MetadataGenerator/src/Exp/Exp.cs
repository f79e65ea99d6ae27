/*
 * Pairs a string Id attribute with repeated Patch elements, reusing ConfiguratorPatch as Spec
 * does.
 */
using System.Xml.Serialization;
using MetadataGenerator.ConfiguratorSpecFormat;

namespace MetadataGenerator.Exp;

public class Exp
{
    [XmlAttribute]
    public string? Id { get; set; }
    
    [XmlElement(ElementName = "Patch")]
    public List<ConfiguratorPatch>? Patches { get; set; }
}
