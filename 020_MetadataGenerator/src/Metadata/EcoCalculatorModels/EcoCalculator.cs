/*
 * XML model for an eco calculator layout: a border flag, groups of output and input parameters,
 * and a mixed list of components.
 */
#nullable disable
using System.Collections.Generic;
using System.Xml.Serialization;
using MetadataGenerator.Base;
using MetadataGenerator.Metadata.ModelBases;

namespace MetadataGenerator.Metadata.EcoCalculatorModels
{
    public class EcoCalculator : LayoutBase
    {
        [XmlAttribute]
        public bool Border { get; set; }

        public OutputParameters OutputParameters { get; set; }

        public InputParameters InputParameters { get; set; }

        /// <summary>
        /// Each element name maps to its own Component subtype, so the serializer creates the
        /// matching type. These elements sit directly under EcoCalculator with no wrapper, and
        /// element names not listed here are not read into this list.
        /// </summary>
        [XmlElement(nameof(NumberInput), typeof(NumberInput))]
        [XmlElement(nameof(TextBox), typeof(TextBox))]
        [XmlElement(nameof(DropDownList), typeof(DropDownList))]
        [XmlElement(nameof(Collection), typeof(Collection))]
        [XmlElement(nameof(FileTransfer), typeof(FileTransfer))]
        [XmlElement(nameof(List), typeof(List))]
        public List<Component> Components { get; set; }
    }
}
