using MetadataGenerator.Enums;
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata;

/// <summary>
/// Класс для компонента "Кнопка возврата на фрейм"
/// </summary>
public class LinkBox
{
    /// <summary>
    /// Устанавливает фрейм для перехода по кнопке
    /// </summary>
    [XmlAttribute]
    public string? Link { get; set; }

    /// <summary>
    /// Style is a non-nullable enum. When the attribute is missing, it takes the enum's zero value.
    /// </summary>
    [XmlAttribute]
    public string? Name { get; set; }

    /// <summary>
    /// Оформление кнопки
    /// </summary>
    [XmlAttribute]
    public LinkBoxStyle Style { get; set; }
}
