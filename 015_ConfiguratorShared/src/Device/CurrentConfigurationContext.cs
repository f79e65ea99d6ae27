using Configurator.Base.Device;
using Configurator.Shared.Spec;

namespace Configurator.Shared.Device;

/// <summary>
/// The layout a connected device was matched to.
/// </summary>
public class CurrentConfigurationContext
{
    public string SoftwareVersion { get; set; }
    public DeviceFamily DeviceFamily { get; set; }
    public string FmType { get; set; }
    public string HardwareVersion { get; set; }
    public string Title { get; set; }
    public IOldKey Key { get; set; }
}
