/*
 * Three integer ids for the acceleration, braking and cornering outputs, each read from an
 * attribute.
 */
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata.EcoCalculatorModels
{
    public class OutputParameters
    {
        [XmlAttribute]
        public int AccelerationId { get; set; }

        [XmlAttribute]
        public int BrakingId { get; set; }

        [XmlAttribute]
        public int CorneringId { get; set; }
    }
}
