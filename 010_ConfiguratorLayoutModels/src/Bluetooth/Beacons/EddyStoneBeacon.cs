/*
 * Beacon reading typed as EddyStone; its Id slicing comes from BeaconModelBase.
 */
namespace Configurator.LayoutModels.Bluetooth.Beacons;

public class EddyStoneBeacon : BeaconModelBase
{
    public override BeaconType BeaconType => BeaconType.EddyStone;
}
