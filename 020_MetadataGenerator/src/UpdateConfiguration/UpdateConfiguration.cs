/*
 * The Packages list serializes as repeated Package elements directly under the root, with no
 * wrapping list element, and each carries Path, ErrorId, Min and Max as attributes.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MetadataGenerator.UpdateConfiguration
{
    public class Configuration
    {
        [XmlElement("Package")]
        public List<Package> Packages { get; set; }
    }

    public class Package
    {
        [XmlAttribute]
        public string Path { get; set; }

        [XmlAttribute]
        public int ErrorId { get; set; }

        [XmlAttribute]
        public string Min { get; set; }

        [XmlAttribute]
        public string Max { get; set; }
    }
}
