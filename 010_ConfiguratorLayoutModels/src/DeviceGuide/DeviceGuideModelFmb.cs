/*
 * Supplies a fixed, ordered list of six device guide entries, built in the constructor. The first
 * three are Necessary steps, each tied to a parameter id and a localization key. The last three
 * are Optional steps that only carry a key. The list matches DeviceGuideModelFt except for the
 * records profile key.
 */
using Configurator.LayoutModels.Enums;

namespace Configurator.LayoutModels.DeviceGuide;

public class DeviceGuideModelFmb : IDeviceGuideModel
{
    /// <summary>
    /// The property is init-only, so the list reference cannot be replaced after construction.
    /// Entries can still be added to or removed from the list itself.
    /// </summary>
    public List<DeviceGuideModel> DeviceGuideModels { get; init; }

    public DeviceGuideModelFmb()
    {
        // Each new instance builds its own list. Optional entries set no ParameterId, so their
        // ParameterId stays 0.
        DeviceGuideModels = new()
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
                LocalizationKey = "Records profile settings"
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
