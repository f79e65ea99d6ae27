/*
 * XML model of a control: its Uid and its width, minimum width and maximum width, all kept as
 * unparsed attribute strings.
 */
using System.Xml.Serialization;

namespace Localization.Models
{
    public class Control
    {
        [XmlAttribute]
        public string Uid { get; set; }

        [XmlAttribute]
        public string Width { get; set; }

        [XmlAttribute]
        public string MinWidth { get; set; }

        [XmlAttribute]
        public string MaxWidth { get; set; }
    }
}
