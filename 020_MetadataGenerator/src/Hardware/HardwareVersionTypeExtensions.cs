/*
 * Maps a local hardware version type onto the shared Configurator type by assigning eight matching
 * properties one to one, with no conversion or validation.
 */
namespace MetadataGenerator.Hardware;

public static class HardwareVersionTypeExtensions
{
    public static Configurator.Shared.Hardware.HardwareVersionType ToSharedHwVType(this HardwareVersionType hwvt)
    {
        return new Configurator.Shared.Hardware.HardwareVersionType { Version = hwvt.Version, BaseOf = hwvt.BaseOf, FmType = hwvt.FmType, Attributes = hwvt.Attributes, Technology = hwvt.Technology, Legacy = hwvt.Legacy, Evaluation = hwvt.Evaluation, Family = hwvt.Family };
    }
}
