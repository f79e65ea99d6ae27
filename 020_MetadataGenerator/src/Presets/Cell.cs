using System.Xml.Serialization;

namespace MetadataGenerator.Presets;

/// <summary>
/// One table cell that a preset fills, addressed by its row and column numbers.
/// </summary>
public class Cell
{
    /// <summary>
    /// Номер строчки
    /// </summary>
    [XmlAttribute]
    public int Row { get; set; }

    /// <summary>
    /// Номер колонки
    /// </summary>
    [XmlAttribute]
    public int Column { get; set; }

    /// <summary>
    /// The text written into the cell. The attribute is omitted when null.
    /// </summary>
    [XmlAttribute]
    public string? Value { get; set; }
}
