namespace Configurator.Shared.Hardware;

/// <summary>
/// The hardware versions the configurator knows and the order in which technologies are listed.
/// </summary>
public class HardwareInfo
{
    public List<TechnologyPriority> TechnologyPriorities { get; set; } = new();

    public List<HardwareVersionType> HardwareVersionTypes { get; set; } = new();
}

public class TechnologyPriority
{
    public string Technology { get; set; }
}
