using System.Text.Json.Serialization;

namespace Configurator.LayoutModels.DeviceGuide;

/// <summary>
/// Contains device steps for device configuration  
/// </summary>
public class DeviceGuide
{
    [JsonIgnore]
    public int Id { get; set; }

    [JsonIgnore]
    public int DeviceConfigurationId { get; set; }

    /// <summary>
    /// Collections of steps, that should be completed, that device operates correctly
    /// </summary>
    public List<DeviceGuideStep> GuideSteps { get; set; } = new();

    /// <summary>
    /// Total number of uncompleted steps
    /// </summary>
    public int NotCompletedSteps => GuideSteps?.FindAll(step => step.IsChecked == false).Count ?? 0;
}
