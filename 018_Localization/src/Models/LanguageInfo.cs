/*
 * XML model of a language: short name, description and hidden flag, all stored as attributes.
 */
using System.Xml.Serialization;

namespace Localization.Models
{
    public class LanguageInfo
    {
        [XmlAttribute]
        public string ShortName { get; set; }

        [XmlAttribute]
        public string Description { get; set; }

        [XmlAttribute]
        public bool Hidden { get; set; }
    }
}
