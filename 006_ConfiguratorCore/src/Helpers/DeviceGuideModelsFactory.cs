/*
 * Picks the device guide template set for a hardware version string. It has two outcomes, and a
 * null version takes the second.
 */
using Configurator.LayoutModels.DeviceGuide;

namespace Configurator.Core.Helpers;

public static class DeviceGuideModelsFactory
{
    public static IDeviceGuideModel Create(string hwVersion)
    {
        IDeviceGuideModel deviceGuideModel;

        // The match is a case-insensitive substring test, so "ft" anywhere in the version, in any
        // case, selects DeviceGuideModelFt.
        if (hwVersion != null && hwVersion.ToLowerInvariant().Contains("ft"))
        {
            deviceGuideModel = new DeviceGuideModelFt();
        }
        else
        {
            deviceGuideModel = new DeviceGuideModelFmb();
        }

        return deviceGuideModel;
    }
}
