#nullable disable
using System.Collections.Generic;
using System.Xml.Serialization;
using MetadataGenerator.Metadata.Banners;

namespace MetadataGenerator.Metadata.Custom
{
    /// <summary>
    /// A modal displayed when bluetooth application is connected.
    /// This was meant to be a generic modal, but it's comparatively huge
    /// relative to how generic the needs are.
    /// </summary>
    public class BluetoothModal
    {
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Repeated elements without a wrapper, so each table appears directly under the modal as
        /// CustomTable.
        /// </summary>
        [XmlElement("CustomTable")]
        public List<CustomTable> CustomTables { get; set; }

        [XmlElement("Parameter")]
        public List<Parameter> Parameters { get; set; }

        [XmlElement(nameof(LinkBox))]
        public LinkBox LinkBox { get; set; }

        /// <summary>
        /// Only one banner is held; the element name chooses the subclass, and a plain Banner
        /// element gives the base type.
        /// </summary>
        [XmlElement(nameof(ErrorBanner), typeof(ErrorBanner))]
        [XmlElement(nameof(SuccessBanner), typeof(SuccessBanner))]
        [XmlElement(nameof(InfoBanner), typeof(InfoBanner))]
        [XmlElement(nameof(Banner), typeof(Banner))]
        public Banner Banner { get; set; }

        /// <summary>
        /// Serialized under the element name GroupBox, not GroupPanel.
        /// </summary>
        public GroupPanel GroupBox { get; set; }
    }
}
