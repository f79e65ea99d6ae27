/*
 * Describes one device guide entry: its parameter id, localization key and guide step type.
 */
using Configurator.LayoutModels.Enums;

namespace Configurator.LayoutModels.DeviceGuide;

public class DeviceGuideModel
{
    public int ParameterId { get; set; }

    public string? LocalizationKey { get; set; }

    public GuideStepType GuideType { get; set; }
}
