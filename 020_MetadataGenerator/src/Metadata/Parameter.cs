using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata;

/// <summary>
/// Данные о параметрах, хранящихся в энергонезависимой памяти
/// </summary>
public class Parameter
{
    /// <summary>
    /// Id is a non-nullable int and is 0 when the attribute is missing.
    /// </summary>
    [XmlAttribute]
    public int Id { get; set; }
    
    [XmlAttribute]
    public string? ListId { get; set; }

    [XmlAttribute]
    public string? GeofenceId { get; set; }

    [XmlAttribute]
    public string? Placeholder { get; set; }

    [XmlAttribute]
    public string? Tooltip { get; set; }

    /// <summary>
    /// Every visibility condition is kept as a raw string. Parsing values, masks and deltas is left
    /// to the code that consumes this class.
    /// </summary>
    [XmlAttribute]
    public string? VisibilityDependOn { get; set; }

    /// <summary>
    /// Видимость параметра (зависит от параметра, отличного от самого себя)
    /// </summary>
    [XmlAttribute]
    public string? VisibilityDependOnId { get; set; }

    [XmlAttribute]
    public string? VisibilityDependOnValues { get; set; }

    [XmlAttribute]
    public string? InvisibilityDependOnValues { get; set; }

    [XmlAttribute]
    public string? VisibilityDependOnMask { get; set; }

    [XmlAttribute]
    public string? VisibilityDependOnIdDelta { get; set; }

    [XmlAttribute]
    public string? GoToTooltip { get; set; }

    /// <summary>
    /// Switch is false when the attribute is missing.
    /// </summary>
    [XmlAttribute]
    public bool Switch { get; set; }

    [XmlAttribute]
    public string? CollectionStyle { get; set; }

    [XmlAttribute]
    public string? Condition { get; set; }

    /// <summary>
    /// Condition and Validate are passed through as raw strings.
    /// </summary>
    [XmlAttribute]
    public string? Validate { get; set; }

    /// <summary>
    /// Является ли компонент объемным и содержит в себе другие компоненты
    /// </summary>
    [XmlAttribute]
    public bool IsComponentComposite { get; set; } = false;
}
