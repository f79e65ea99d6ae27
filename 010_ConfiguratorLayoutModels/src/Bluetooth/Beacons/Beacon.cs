/*
 * Beacon reading typed as IBeacon; its readings and Id slicing come from BeaconModelBase.
 */
namespace Configurator.LayoutModels.Bluetooth.Beacons;

public class Beacon : BeaconModelBase
{
    public override BeaconType BeaconType => BeaconType.IBeacon;
}
