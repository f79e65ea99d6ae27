using System.Collections.Generic;
using System.Xml.Serialization;

namespace MetadataGenerator.Hardware;

/// <summary>
/// Root of a hardware version type list read from XML, in which each HardwareVersionType element
/// becomes one entry of VersionTypes.
/// </summary>
public class HardwareVersionTypes
{
    /// <summary>
    /// Device family.
    /// </summary>
    [XmlAttribute("Family")]
    public string? Family { get; set; }

    /// <summary>
    /// List of the hardware version type definitions.
    /// </summary>
    [XmlElement("HardwareVersionType")]
    public List<HardwareVersionType>? VersionTypes { get; set; }
}
