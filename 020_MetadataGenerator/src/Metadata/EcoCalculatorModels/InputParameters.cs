/*
 * Input settings for the eco calculator: three integer defaults as attributes, plus weight and
 * power ranges as child elements.
 */
#nullable disable
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata.EcoCalculatorModels
{
    public class InputParameters
    {
        [XmlAttribute]
        public int DefaultTransmissionType { get; set; }

        [XmlAttribute]
        public int DefaultDrivingMode { get; set; }

        [XmlAttribute]
        public int DefaultDriveType { get; set; }

        /// <summary>
        /// The child element is named WeightParameter, after the property rather than the type.
        /// </summary>
        public WeightParameters WeightParameter { get; set; }

        public PowerParameters PowerParameter { get; set; }
    }
}
