/*
 * XML model of a parameter: an Id attribute, Label, Tooltip and Description child elements, and
 * its repeated Option elements.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Localization.Models
{
    public class Parameter
    {
        [XmlAttribute]
        public string Id { get; set; }

        public string Label { get; set; }

        public string Tooltip { get; set; }

        public string Description { get; set; }

        [XmlElement("Option")]
        public List<Option> Options { get; set; }
    }
}
