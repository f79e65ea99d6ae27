/*
 * Holds a technology priority list and a hardware version list together in one container.
 */
using System.Collections.Generic;

namespace MetadataGenerator.Hardware
{
public class HardwareInfo
{
    public List<TechnologyPriority> TechnologyPriorities { get; set; }

    public List<HardwareVersionType> HardwareVersionTypes { get; set; }
}
}
