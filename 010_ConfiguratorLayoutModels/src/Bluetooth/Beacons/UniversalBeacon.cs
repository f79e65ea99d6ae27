/*
 * Beacon reading typed as Universal; all data comes from BeaconModelBase.
 */
namespace Configurator.LayoutModels.Bluetooth.Beacons;

public class UniversalBeacon : BeaconModelBase
{
    public override BeaconType BeaconType => BeaconType.Universal;
}
