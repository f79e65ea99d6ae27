using MetadataGenerator.Metadata;
using MetadataGenerator.Models;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MetadataGenerator.Presets;

/// <summary>
/// Name is serialized as a child element, while Id and Cells use an attribute and repeated Cell
/// elements.
/// </summary>
[XmlRoot]
public class Preset
{
    /// <summary>
    /// Отображаемое название пресета
    /// </summary>
    public string? Name { get; set; }

    /// <summary>
    /// Номер пресета (одинаковый в разных спецификациях).
    /// </summary>
    [XmlAttribute]
    public int Id { get; set; }

    /// <summary>
    ///     Ячейки, заполняемые этим пресетом.
    /// </summary>
    [XmlElement("Cell")]
    public List<Cell>? Cells { get; set; }
}
