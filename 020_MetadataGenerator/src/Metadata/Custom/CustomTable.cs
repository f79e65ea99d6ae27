#nullable disable
using System.Collections.Generic;
using System.Xml.Serialization;
using MetadataGenerator.Enums;

namespace MetadataGenerator.Metadata.Custom
{
    /// <summary>
    /// Table definition; rows are written as repeated Row elements with no wrapper element.
    /// </summary>
    public class CustomTable
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Defines if the component is a preset or not.
        /// Note, only used with comparison tables
        /// </summary>
        [XmlAttribute]
        public CustomTableType Type { get; set; }

        /// <summary>
        /// Used to increment searching for parameter value in the selected view table
        /// </summary>
        [XmlAttribute]
        public int Increment { get; set; }

        /// <summary>
        /// Written as an attribute alongside Name, Type and Increment.
        /// </summary>
        [XmlAttribute]
        public int ColumnCount { get; set; }

        [XmlElement("Row")]
        public List<Row> Rows { get; set; }

        [XmlAttribute]
        public bool NoPresets { get; set; }
    }
}
