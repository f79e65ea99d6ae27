/*
 * Holds a device status snapshot as nested records covering device info, cellular counters and
 * sockets, GNSS position and status, SIM security and IO states. Every property has a public
 * setter, so a caller fills the snapshot piece by piece.
 */
using System.Collections.Generic;
using Configurator.Shared.DeviceInternalStatuses.Sockets;

namespace Configurator.Shared.Models.DeviceStatus;

public record CommonDeviceStatus
{
    public DeviceInfoStatus DeviceInformation { get; set; }

    public CellularStatus CellularInformation { get; set; }

    public GnssLocationStatus GnssLocationInformation { get; set; }

    public GnssStatus GnssStatusInformation { get; set; }

    public SimSecurityStatus SimSecurity { get; set; }

    public IoStatuses IoStatuses { get; set; }
}

public record CellularStatus
{
    public int CurrentOperatorCode { get; set; }

    public long LastRecordSendTimeSeconds { get; set; }

    public long LastServerResponseTimeSeconds { get; set; }

    public byte NetworkStatus { get; set; }

    public long ReceivedDataB { get; set; }

    public long SentDataB { get; set; }
    
    public long ReceivedSmsCount { get; set; }

    public long SentSmsCount { get; set; }

    public long SentRecordsCount { get; set; }
    
    /// <summary>
    /// As a record member, this sequence is compared by reference, not element by element, so two
    /// statuses whose socket lists have equal contents but are different instances are unequal.
    /// </summary>
    public IEnumerable<SocketsModelBase> Sockets { get; set; }
}

public record DeviceInfoStatus
{
    /// <summary>
    /// Only StorageStatuses gets a default, an empty list that callers can add to at once. Every
    /// other reference member, such as DeviceImei, Sockets or the nested status records, stays null
    /// until assigned.
    /// </summary>
    public DeviceInfoStatus() => StorageStatuses = new List<StorageStatus>();

    public int BatteryStatusPercent { get; set; }

    public int BatteryVoltageMv { get; set; }

    public string DeviceImei { get; set; }

    public string DeviceName { get; set; }

    public string FirmwareVersion { get; set; }

    public int PowerVoltageMv { get; set; }

    public long RtcTimeSeconds { get; set; }

    public long UpTimeSeconds { get; set; }

    public long FwSpecId { get; set; }

    public List<StorageStatus> StorageStatuses { get; set; }
}

public record GnssLocationStatus
{
    public double AltitudeMeters { get; set; }

    public float AngleDegrees { get; set; }

    public double Latitude { get; set; }

    public double Longitude { get; set; }
}
