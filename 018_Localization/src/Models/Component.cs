/*
 * XML model of a component: a Type attribute and repeated Translation child elements, each read
 * into one list entry.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Localization.Models
{
    public class Component
    {
        [XmlAttribute]
        public string Type { get; set; }

        [XmlElement("Translation")]
        public List<Translation> Translations { get; set; }
    }
}
