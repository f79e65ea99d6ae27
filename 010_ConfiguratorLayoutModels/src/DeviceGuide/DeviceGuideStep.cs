using System.Text.Json.Serialization;
using Configurator.LayoutModels.Enums;
using Configurator.LayoutModels.Localization;

namespace Configurator.LayoutModels.DeviceGuide;

/// <summary>
/// Represents one step in primary device configurations. Typed of GuideType
/// </summary>
public class DeviceGuideStep : Localized
{
    [JsonIgnore]
    public int Id { get; set; }

    [JsonIgnore]
    public int? SearchPathId { get; set; }

    /// <summary>
    /// Number of step on top-right bordered block on primary device configuration 
    /// </summary>
    public int Index { get; set; }

    /// <summary>
    /// Name of completable element, e.g. APN Configuration
    /// </summary>
    public string? Title { get; set; }

    /// <summary>
    /// Is this element required to work properly or optional for additional functionality
    /// </summary>
    public GuideStepType GuideType { get; set; }

    /// <summary>
    /// Is this element completed
    /// </summary>
    public bool IsChecked { get; set; }

    public Search.SearchPath? SearchPath { get; set; }

    public int ParameterId { get; set; }
}
