/*
 * Root of the XML localization model: one Info element and repeated Component, Control and
 * Parameter elements, each collected into its own list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Localization.Models
{
    public class LocalizationRoot
    {
        public LanguageInfo Info { get; set; }

        [XmlElement("Component")]
        public List<Component> Components { get; set; }

        [XmlElement("Control")]
        public List<Control> Controls { get; set; }

        [XmlElement("Parameter")]
        public List<Parameter> Parameters { get; set; }
    }
}
