/*
 * Holds the texts for one translation Id as XML attributes and inherits further caption properties
 * from its base classes. ResxDocumentsCollector sets these properties by name through reflection,
 * so each property name here is also a valid "(Property)" suffix for a resource key.
 */
using System.Xml.Serialization;

namespace Localization.Models
{
    public class Translation : TranslationListPart
    {
        [XmlAttribute]
        public string Id { get; set; }

        [XmlAttribute]
        public string Caption { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        [XmlAttribute]
        public string Tooltip { get; set; }

        [XmlAttribute]
        public string Button { get; set; }

        [XmlAttribute]
        public string ModalName { get; set; }

        [XmlAttribute]
        public string SaveCaption { get; set; }
        
        [XmlAttribute]
        public string CancelCaption { get; set; }
    }
}
