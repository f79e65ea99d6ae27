/*
 * Describes dialogs as XML. A Dialogs wrapper holds repeated Dialog elements, and each Dialog
 * holds a tree of DialogNode elements that nest to any depth through their own Nodes lists.
 */
using System.Xml.Serialization;

namespace MetadataGenerator.Dialogs
{
    public class Dialog
    {
        [XmlAttribute]
        public string? Name { get; set; }

        [XmlAttribute]
        public string? Select { get; set; }

        [XmlElement("DialogNode")]
        public List<DialogNode>? Nodes { get; set; }
    }

    public class DialogNode
    {
        [XmlAttribute]
        public string? Name { get; set; }

        [XmlAttribute]
        public string? Select { get; set; }

        [XmlAttribute]
        public string? GoToNode { get; set; }

        [XmlAttribute]
        public string? GoToModal { get; set; }

        /// <summary>
        /// An int, so it is always written and reads as 0 when the attribute is absent.
        /// </summary>
        [XmlAttribute]
        public int BindToParameter { get; set; }

        [XmlAttribute]
        public string? BindToCollectionItem { get; set; }

        [XmlAttribute]
        public string? BindToGuid { get; set; }

        [XmlAttribute]
        public string? BindToList { get; set; }

        /// <summary>
        /// Unlike its neighbours, Hidden has no XmlAttribute, so it is read and written as a child
        /// element instead of an attribute.
        /// </summary>
        public bool Hidden { get; set; } = false; // false is a default

        [XmlAttribute]
        public bool HiddenParent { get; set; }

        [XmlAttribute]
        public bool SkipLayout { get; set; }

        [XmlElement("DialogNode")]
        public List<DialogNode>? Nodes { get; set; }
    }

    public class Dialogs
    {
        [XmlElement("Dialog")]
        public List<Dialog>? Dialog { get; set; }
    }
}
