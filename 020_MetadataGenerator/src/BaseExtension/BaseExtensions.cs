/*
 * Models the XML that layers item changes over a base. Environments pair an environment with a
 * software version bound. Each Software entry carries Remove, Add and Modify lists. AddItems
 * reuses the shape of RemoveItems, so all three hold Item elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Configurator.Shared.Configuration;
using MetadataGenerator.Base;

namespace MetadataGenerator.BaseExtension;

public class AddItems : RemoveItems { }

public class BaseExtensions
{
    [XmlElement("Environments")]
    public SoftwareEnvironments Environments { get; set; }

    [XmlElement("Software")]
    public List<Software> Softwares { get; set; }
}

public class SoftwareEnvironments
{
    [XmlElement("Environment")]
    public List<SoftwareEnvironment> Environments { get; set; }
}

public class SoftwareEnvironment
{
    [XmlAttribute]
    public DralavoEnvironment Environment { get; set; }

    /// <summary>
    /// The version bound is kept as a raw string, and nothing here parses it.
    /// </summary>
    [XmlAttribute]
    public string SoftwareVersionLessThan { get; set; }
}

public class BaseItems
{
    public RemoveItems Remove { get; set; }
    public AddItems Add { get; set; }
    public ModifyItems Modify { get; set; }
}

[XmlRoot("Spec")]

public class ConfiguratorSpecRef
{
    [XmlAttribute]
    public int Id { get; set; }

    [XmlAttribute]
    public string PatchNo { get; set; }
}
