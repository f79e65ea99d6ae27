/*
 * Holds scanned beacons of any kind in one list, plus the view type; it starts empty with None.
 */
namespace Configurator.LayoutModels.Bluetooth.Beacons;

public class BeaconsModel
{
    public ICollection<BeaconModelBase> Beacons { get; }
        
    public BeaconViewType BeaconViewType { get; set; }

    public BeaconsModel()
    {
        Beacons = new List<BeaconModelBase>();
        BeaconViewType = BeaconViewType.None;
    }
}
