/*
 * Common shape of a scanned beacon: raw readings plus a Flags value whose bits decide which of
 * RSSI, battery voltage and temperature count as available. Id is sliced into iBeacon or Eddystone
 * parts each time those properties are read.
 */
namespace Configurator.LayoutModels.Bluetooth.Beacons;

public abstract class BeaconModelBase
{
    public abstract BeaconType BeaconType { get; }

    public string Id { get; set; } = string.Empty;
    public int Rssi { get; set; }
    public bool RssiAvailable => Flags.HasFlag(BeaconBytes.Rssi);
    public ushort BatteryVoltage { get; set; }
    public bool BatteryVoltageAvailable => Flags.HasFlag(BeaconBytes.BatteryVoltage);
    public short Temperature { get; set; }
    public bool TemperatureAvailable => Flags.HasFlag(BeaconBytes.Temperature);

    /// <summary>
    /// Settable from outside but readable only inside the class, through the Available properties.
    /// </summary>
    public BeaconBytes Flags { private get; set; }
    public string? AdditionalData { get; set; }
    public string? Name { get; set; }

    /// <summary>
    /// An Id of at least 40 characters splits into a 32-character UUID, a 4-character major and a
    /// 4-character minor; a shorter Id gives empty strings.
    /// </summary>
    public string IbeaconUuid => Id.Length < 40 ? string.Empty : Id.Substring(0, 32);

    public string IbeaconMajor => Id.Length < 40 ? string.Empty : Id.Substring(32, 4);

    public string IbeaconMinor => Id.Length < 40 ? string.Empty : Id.Substring(36, 4);

    /// <summary>
    /// An Id of at least 32 characters splits into a 20-character namespace and a 12-character
    /// instance; a shorter Id gives empty strings.
    /// </summary>
    public string EddystoneNamespaceId => Id.Length < 32 ? string.Empty : Id.Substring(0, 20);

    public string EddystoneInstanceId => Id.Length < 32 ? string.Empty : Id.Substring(20, 12);
}
