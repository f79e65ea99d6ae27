/*
 * Describes one hardware entry, with remove, add and modify item lists from BaseItems. Specs and
 * Exp each collect repeated elements into spec references that hold an integer id and a patch
 * number.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;
using MetadataGenerator.Base;

namespace MetadataGenerator.BaseExtension;

[DebuggerDisplay("Version: {Version}")]
public class Hardware : BaseItems
{
    [XmlAttribute]
    public string Version { get; set; }
    
    [XmlAttribute]
    public string Extends { get; set; }

    [XmlElement("Spec")]
    public List<ConfiguratorSpecRef> Specs { get; set; }

    [XmlElement("Exp")]
    public List<ConfiguratorSpecRef> Exp { get; set; }

    public override string ToString() 
        => $"{GetType().Name} Version: `{Version}`, Extends: '{Extends}'";
}
