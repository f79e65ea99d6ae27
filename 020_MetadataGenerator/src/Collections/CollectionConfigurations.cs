/*
 * Holds CollectionConfiguration items serialized as repeated elements with no wrapper element.
 */
using System.Xml.Serialization;

namespace MetadataGenerator.Collections;

public class CollectionConfigurations
{
        [XmlElement("CollectionConfiguration")]
        public List<CollectionConfiguration>? Configurations { get; set; }
}
