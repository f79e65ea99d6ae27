/*
 * Collects repeated Item elements, with no wrapper element, into one list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using MetadataGenerator.Base;

namespace MetadataGenerator.BaseExtension;

public class RemoveItems
{
    [XmlElement("Item")]
    public List<Item> Items { get; set; }
}
