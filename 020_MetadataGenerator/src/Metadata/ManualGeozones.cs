/*
 * Holds a StartId attribute and Segment elements listed directly beneath it, without a wrapper.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata;

public class ManualGeozones
{
    [XmlAttribute]
    public string? StartId { get; set; }

    [XmlElement("Segment")]
    public List<Segment>? Segments { get; set; }
}
