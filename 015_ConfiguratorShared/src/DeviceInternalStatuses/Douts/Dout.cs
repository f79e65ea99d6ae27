namespace Configurator.Shared.DeviceInternalStatuses.Douts;

/// <summary>
/// A digital output the device reports, by its index.
/// </summary>
public class Dout
{
    public int Id { get; set; }

    public DoutState State { get; set; }
}
