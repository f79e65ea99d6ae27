/*
 * Describes one hardware version entry for XML serialization. The string, flag and environment
 * properties are written as XML attributes, while Family has no XmlAttribute and so is serialized
 * as a child element. ToString reports only the FmType and Version values.
 */
using System.Xml.Serialization;
using Configurator.Base.Device;
using Configurator.Shared.Configuration;

namespace MetadataGenerator.Hardware;

public class HardwareVersionType
{
    [XmlAttribute]
    public string Version { get; set; }

    [XmlAttribute]
    public string BaseOf { get; set; }

    [XmlAttribute]
    public string FmType { get; set; }

    [XmlAttribute]
    public string Attributes { get; set; }

    [XmlAttribute]
    public string Technology { get; set; }

    [XmlAttribute]
    public bool Legacy { get; set; }

    [XmlAttribute]
    public bool Evaluation { get; set; }

    [XmlAttribute]
    public DralavoEnvironment Environment { get; set; }

    public DeviceFamily Family { get; set; }

    public override string ToString() => $"FmType={FmType} Version={Version}";
}
