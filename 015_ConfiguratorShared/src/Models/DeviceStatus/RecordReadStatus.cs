namespace Configurator.Shared.Models.DeviceStatus;

/// <summary>
/// Progress of reading stored records from the device.
/// </summary>
public class RecordReadStatus(long totalCount, long currentValidCount, long currentBadCount, long totalPayloadLength)
{
    public long TotalCount { get; set; } = totalCount;

    public long CurrentValidCount { get; set; } = currentValidCount;

    public long CurrentBadCount { get; set; } = currentBadCount;

    public long TotalPayloadLength { get; set; } = totalPayloadLength;
}
