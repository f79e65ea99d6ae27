using Configurator.Base.Device;

namespace Configurator.Shared.Hardware;

/// <summary>
/// One hardware version of a device family.
/// </summary>
public class HardwareVersionType
{
    public string Version { get; set; }

    /// <summary>
    /// The hardware version this one extends, if any.
    /// </summary>
    public string BaseOf { get; set; }

    public string FmType { get; set; }

    public string Attributes { get; set; }

    public string Technology { get; set; }

    public bool Legacy { get; set; }

    public bool Evaluation { get; set; }

    public DeviceFamily Family { get; set; }

    public override string ToString() => $"FmType={FmType} Version={Version}";
}
