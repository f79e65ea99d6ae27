using Configurator.Base.Device;

namespace Configurator.Shared.Models.Options;

/// <summary>
/// The "ConfigurationOptions" settings section.
/// </summary>
public class ConfigurationOptions
{
    /// <summary>
    /// Families whose configurations are not offered; empty offers all.
    /// </summary>
    public List<DeviceFamily> FilteredFamilies { get; set; } = new();
}
