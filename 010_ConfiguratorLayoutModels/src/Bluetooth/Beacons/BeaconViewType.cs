/*
 * Which beacon list view to show; BeaconsModel starts at None.
 */
namespace Configurator.LayoutModels.Bluetooth.Beacons;

public enum BeaconViewType
{
    None,
    SingleBeacons,
    UniversalBeacons
}
