using Configurator.Base.Device;

namespace Configurator.Shared.Helpers;

public static class DeviceFamilyRules
{
    /// <summary>
    /// Where a family's hardware is listed: in the order the families are declared.
    /// </summary>
    public static int GetHardwareOrderIndex(DeviceFamily family) => Array.IndexOf(ConfigurationHelper.ConfigurableFamilies, family);
}
