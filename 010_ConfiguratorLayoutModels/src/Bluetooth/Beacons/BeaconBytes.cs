/*
 * Bit flags for the optional readings a beacon reports, combined with bitwise OR and tested with
 * HasFlag.
 */
namespace Configurator.LayoutModels.Bluetooth.Beacons;

[Flags]
public enum BeaconBytes : byte
{
    Rssi = 0x01,
    BatteryVoltage = 0x02,
    Temperature = 0x04,
    IBeacon = 0x20
}
