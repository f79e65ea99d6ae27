using System.Diagnostics;
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata.ModelBases
{
    /// <summary>
    /// Общие параметры для компонетов layout
    /// </summary>
    [DebuggerDisplay("{GetType().Name} {Name} LocalizationId={LocalizationId}")]
    public class LayoutBase
    {
        /// <summary>
        /// Every layout node carries these attributes. Evaluation is false when missing.
        /// </summary>
        [XmlAttribute]
        public string? Name { get; set; }

        [XmlAttribute]
        public string? Description { get; set; }

        [XmlAttribute]
        public string? LocalizationId { get; set; }

        /// <summary>
        /// Определяет состояние выполнения проверок.
        /// Если True, то проверки будут выполняться независимо от состояния необслуживаемого режима. 
        /// </summary>
        [XmlAttribute]
        public bool Evaluation { get; set; }
    }
}
