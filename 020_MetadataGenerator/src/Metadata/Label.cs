using System.Xml.Serialization;

namespace MetadataGenerator.Metadata;

/// <summary>
/// Класс для компонента Label
/// </summary>
public class Label
{
    /// <summary>
    /// Title is an attribute, so Label must be written as an empty element.
    /// </summary>
    [XmlAttribute]
    public string? Title { get; set; }
}
