/*
 * Adds to the Translation hierarchy the captions and tooltips for list views (add, manage, item
 * label, add button, clear all, import and export) and the success and failure texts for import,
 * export and save. Each is an XML attribute. Because each is public and writable, a resource key
 * such as "Id (ImportFailed)" can set it through reflection.
 */
using System.Xml.Serialization;

namespace Localization.Models
{
    public class TranslationListPart : TranslationLlsPart
    {
        [XmlAttribute]
        public string AddCaption { get; set; }

        [XmlAttribute]
        public string ManageCaption { get; set; }

        [XmlAttribute]
        public string ItemLabel { get; set; }

        [XmlAttribute]
        public string AddBtnCaption { get; set; }

        [XmlAttribute]
        public string AddBtnTooltip { get; set; }

        [XmlAttribute]
        public string ClearAllCaption { get; set; }

        [XmlAttribute]
        public string ImportTooltip { get; set; }

        [XmlAttribute]
        public string ExportTooltip { get; set; }

        [XmlAttribute]
        public string ImportSuccess { get; set; }

        [XmlAttribute]
        public string ImportFailed { get; set; }

        [XmlAttribute]
        public string ExportSuccess { get; set; }

        [XmlAttribute]
        public string ExportFailed { get; set; }

        [XmlAttribute]
        public string SaveSuccess { get; set; }

        [XmlAttribute]
        public string SaveFailed { get; set; }
    }
}
