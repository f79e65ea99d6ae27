/*
 * Root of the LayoutMetadata XML: every header property is marked XmlIgnore, so only the flat
 * MenuItem list is written or read.
 */
using Configurator.Base.Device;
using Configurator.Shared.Configuration;

using System.Collections.Generic;
using System.Xml.Serialization;

namespace MetadataGenerator.Metadata;

/// <summary>
/// Классы для метаданных интерфейса (формат для файлов LayoutMetadata.xml)
/// </summary>
public class LayoutMetadata
{
    /// <summary>
    /// These header values must be filled in code, because XmlSerializer neither reads nor writes
    /// them; unset int values stay 0.
    /// </summary>
    [XmlIgnore]
    public string? Version { get; set; }

    [XmlIgnore]
    public string? HwVersion { get; set; }

    [XmlIgnore]
    public int SpecId { get; set; }

    [XmlIgnore]
    public string? Title { get; set; }

    [XmlIgnore]
    public string? FmType { get; set; }

    [XmlIgnore]
    public int Keyword { get; set; }

    [XmlIgnore]
    public int RecoveryKeyword { get; set; }

    [XmlIgnore]
    public DeviceFamily DeviceFamily { get; set; }

    [XmlIgnore]
    public ConfigurationSupport IsConfigurationSupported { get; set; }

    [XmlElement("MenuItem")]
    public List<MenuItem>? MenuItems { get; set; }
}
