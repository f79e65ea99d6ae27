using System.Collections.Generic;

namespace Configurator.Shared.Hardware;

/// <summary>
/// Hardware options the device lists in its info reply, in the order given.
/// </summary>
public class HardwareInformation
{
    public List<string> HardwareOptionValues { get; } = new();

    public void Set(IEnumerable<string> values)
    {
        HardwareOptionValues.Clear();
        HardwareOptionValues.AddRange(values);
    }
}
