using MetadataGenerator.Metadata.ModelBases;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata;

/// <summary>
/// Меню с полями и фреймами
/// </summary>
public class MenuItem : LayoutBase
{
    /// <summary>
    /// Frames appear as repeated Frame elements directly under MenuItem.
    /// </summary>
    [XmlElement("Frame")]
    public List<Frame>? Frames { get; set; }
}
