/*
 * Plain data records describe a device's state: satellite counts for each GNSS constellation, a
 * storage state with two size figures, and socket type strings, with every value assigned from
 * outside.
 */
namespace Configurator.Shared.Models.DeviceStatus;

public record GnssStatus
{
    public byte FixStatus { get; set; }
    public long GnssPacketsCount { get; set; }
    public int BeiDouInUseCount { get; set; }
    public int BeiDouVisibleCount { get; set; }
    public int GalileoInUseCount { get; set; }
    public int GalileoVisibleCount { get; set; }
    public int GlonassInUseCount { get; set; }
    public int GlonassVisibleCount { get; set; }
    public int GpsInUseCount { get; set; }
    public int GpsVisibleCount { get; set; }
    public int IrnssInUseCount { get; set; }
    public int IrnssVisibleCount { get; set; }
    /// <summary>
    /// The totals are stored as given, and nothing here derives them from the per-constellation
    /// counts.
    /// </summary>
    public int TotalInUseCount { get; set; }
    public int TotalVisibleCount { get; set; }
}

public record SimSecurityStatus
{

}

public record StorageStatus
{
    public string StorageState { get; set; }
    public long FreeExtStorageB { get; set; }
    public long TotalExtStorageB { get; set; }
}

public record IoStatuses
{

}

/// <summary>
/// As a positional record, two instances are equal when their Type and Socket strings match.
/// </summary>
public record SocketInfo(string Type, string Socket);
