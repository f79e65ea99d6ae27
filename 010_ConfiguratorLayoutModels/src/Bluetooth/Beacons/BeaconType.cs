/*
 * Beacon kinds; each BeaconModelBase subclass returns one fixed value.
 */
namespace Configurator.LayoutModels.Bluetooth.Beacons;

public enum BeaconType
{
    EddyStone,
    IBeacon,
    Universal
}
