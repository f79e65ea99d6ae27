/*
 * An integer range read from XML attributes: a default, lower and upper bounds, and an increment.
 */
#nullable disable
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata.EcoCalculatorModels
{
    public class WeightParameters
    {
        /// <summary>
        /// Any attribute missing from the XML leaves its value at zero.
        /// </summary>
        [XmlAttribute]
        public int Default { get; set; }

        [XmlAttribute]
        public int Min { get; set; }

        [XmlAttribute]
        public int Max { get; set; }

        [XmlAttribute]
        public int Increment { get; set; }
    }
}
