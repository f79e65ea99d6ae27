/*
 * Supplies a fixed, ordered list of six device guide entries, built in the constructor. There are
 * three Necessary steps with parameter ids, then three Optional steps with keys only. The list
 * matches DeviceGuideModelFmb except that the records profile step uses the key "Records profile
 * settings FTC".
 */
using Configurator.LayoutModels.Enums;

namespace Configurator.LayoutModels.DeviceGuide;

public class DeviceGuideModelFt : IDeviceGuideModel
{
    /// <summary>
    /// The property is init-only, so the list reference cannot be replaced after construction. The
    /// list contents are still mutable.
    /// </summary>
    public List<DeviceGuideModel> DeviceGuideModels { get; init; }

    public DeviceGuideModelFt()
    {
        // Each instance gets a fresh list. The Optional entries leave ParameterId at 0.
        DeviceGuideModels = new List<DeviceGuideModel>
        {
            new DeviceGuideModel
            {
                GuideType = GuideStepType.Necessary,
                ParameterId = 2001,
                LocalizationKey = "Configure APN"
            },
            new DeviceGuideModel
            {
                GuideType = GuideStepType.Necessary,
                ParameterId = 2004,
                LocalizationKey = "Configure IP and Domain"
            },
            new DeviceGuideModel
            {
                GuideType = GuideStepType.Necessary,
                ParameterId = 2005,
                LocalizationKey = "Configure Port"
            },
            new DeviceGuideModel
            {
                GuideType = GuideStepType.Optional,
                LocalizationKey = "Records profile settings FTC"
            },
            new DeviceGuideModel
            {
                GuideType = GuideStepType.Optional,
                LocalizationKey = "Features"
            },
            new DeviceGuideModel
            {
                GuideType = GuideStepType.Optional,
                LocalizationKey = "Permanent I/O"
            }
        };
    }
}
