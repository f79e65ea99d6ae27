/*
 * One table row read from XML: an index, a parameter id and placeholder text as attributes, plus
 * nested components.
 */
#nullable disable
using System.Collections.Generic;
using System.Xml.Serialization;
using MetadataGenerator.Base;

namespace MetadataGenerator.Metadata.Custom
{
    public class Row
    {
        [XmlAttribute]
        public int Index { get; set; }

        [XmlAttribute]
        public int ParameterId { get; set; }

        [XmlAttribute]
        public string Placeholder { get; set; }
        /// <summary>
        /// Without an XmlElement attribute, these components are nested inside a Components wrapper
        /// element.
        /// </summary>
        public List<Component> Components { get; set; }
    }
}
