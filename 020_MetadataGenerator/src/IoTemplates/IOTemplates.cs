/*
 * XmlSerializer models: an IOTemplates root holding named templates, each with a single IOItem
 * child.
 */
#nullable disable
using System.Collections.Generic;
using System.Xml.Serialization;
using MetadataGenerator.Base;

namespace MetadataGenerator.IoTemplates
{
    public class IoTemplate
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlElement(nameof(IOItem))]
        public IOItem IoItem { get; set; }
    }

    public class IOTemplates
    {
        /// <summary>
        /// Templates appear as repeated IOTemplate elements, with no wrapper element around them.
        /// </summary>
        [XmlElement("IOTemplate")]
        public List<IoTemplate> Templates { get; set; }
    }
}
