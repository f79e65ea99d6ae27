/*
 * Describes one software entry, with item changes from BaseItems and its nested Hardware entries.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Xml.Serialization;

namespace MetadataGenerator.BaseExtension;

[DebuggerDisplay("Version: {Version} Title: {Title}")]
public class Software : BaseItems
{
    [XmlAttribute]
    public string Version { get; set; }

    [XmlAttribute]
    public string DiffFor { get; set; }

    [XmlAttribute]
    public string Title { get; set; }

    [XmlAttribute("EOL")]
    public bool Eol { get; set; }

    [XmlElement("Hardware")]
    public List<Hardware> Hardwares { get; set; }

    /// <summary>
    /// The ", EOL" suffix appears only when the EOL attribute is true. Null fields print as empty
    /// backticks.
    /// </summary>
    public override string ToString() =>
        $"{GetType().Name} Version:`{Version}`, DiffFor: `{DiffFor}`, Title: `{Title}`{(Eol? ", EOL": "")}";
}
