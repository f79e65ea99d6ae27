/*
 * Chooses the device's feature set by testing its hardware version against each specialized class
 * in a fixed order, so earlier checks win on overlap.
 */
namespace Configurator.Shared.Device.DeviceFeatures;

public static class DeviceFeaturesFactory
{
    public static IDeviceFeatures Create(DeviceInfo deviceInfo)
    {
        if (Fmb640Features.AcceptsHwVersion(deviceInfo.HwVersion))
        {
            return new Fmb640Features(deviceInfo);
        }

        if (TatFeatures.AcceptsHwVersion(deviceInfo.HwVersion))
        {
            return new TatFeatures(deviceInfo);
        }

        if (FtFeatures.AcceptsHwVersion(deviceInfo.HwVersion))
        {
            return new FtFeatures(deviceInfo);
        }

        // Any hardware version that no check above accepts gets the FMB feature set.
        return new FmbFeatures(deviceInfo);
    }
}
