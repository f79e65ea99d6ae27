/*
 * Maps a Spec root holding repeated Patch elements, each with a No attribute and optional Remove
 * and Add children. A Patch can also be read as a document root on its own.
 */
using System.Xml.Serialization;
using MetadataGenerator.BaseExtension;

namespace MetadataGenerator.ConfiguratorSpecFormat;

[XmlRoot(ElementName = "Patch")]
public class ConfiguratorPatch
{
    [XmlAttribute]
    public string? No { get; set; }

    public RemoveItems? Remove { get; set; }

    public AddItems? Add { get; set; }
}

[XmlRoot(ElementName = "Spec")]
public class ConfiguratorSpec
{
    [XmlAttribute]
    public int Id { get; set; }

    [XmlElement(ElementName = "Patch")]
    public List<ConfiguratorPatch>? Patches { get; set; }
}
