namespace Configurator.Shared.Models.DeviceStatus;

/// <summary>
/// Progress of reading stored records from the device.
/// </summary>
public class RecordReadStatus
{
    public long TotalCount { get; set; }

    public long CurrentValidCount { get; set; }

    public long CurrentBadCount { get; set; }

    public long TotalPayloadLength { get; set; }
}
