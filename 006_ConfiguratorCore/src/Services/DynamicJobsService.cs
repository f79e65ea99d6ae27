/*
 * Switches the background updaters for Dallas, LLS and Bluetooth data on or off to match what a
 * layout tree contains. RunDynamicJob scans the tree once for components that carry a list config
 * and once for a Bluetooth view. Each updater is started when its kind of element is present and
 * stopped otherwise. The view's Bluetooth devices are copied onto the shared CurrentDevice before
 * that updater starts.
 */
namespace Configurator.Core.Services;

using Configurator.LayoutModels;
using Configurator.LayoutModels.Bluetooth;
using Configurator.LayoutModels.Enums;
using Configurator.LayoutModels.Extensions;
using Configurator.Shared.Device;

public class DynamicJobsService
{
    private readonly IBluetoothUpdateService _bluetoothUpdate;
    private readonly CurrentDevice _currentDevice;
    private readonly IDallasUpdateService _dallasUpdate;
    private readonly ILlsUpdateService _llsUpdate;

    public DynamicJobsService(IDallasUpdateService dallasUpdate, ILlsUpdateService llsUpdate, IBluetoothUpdateService bluetoothUpdate, CurrentDevice currentDevice)
    {
        _dallasUpdate = dallasUpdate;
        _llsUpdate = llsUpdate;
        _bluetoothUpdate = bluetoothUpdate;
        _currentDevice = currentDevice;
    }

    public void RunDynamicJob(ILayoutElement layoutElementRoot)
    {
        // This is a lazy query, so each Any call in RunDynamicJobForLists walks the layout tree
        // again.
        IEnumerable<Component> lists = layoutElementRoot.FindAllComponents().Where(component => component.ListConfig != null);
        RunDynamicJobForLists(lists);
        RunDynamicJobForBluetooth(layoutElementRoot);
    }

    private void RunDynamicJobForBluetooth(ILayoutElement layoutElementRoot)
    {
        BluetoothView bluetooth = layoutElementRoot.FindAllElements<BluetoothView>().FirstOrDefault();
        if (bluetooth != null)
        {
            // The device list is in place on CurrentDevice before StartUpdating is called.
            _currentDevice.Bluetooth.BluetoothDevices = bluetooth.BluetoothDevices;
            _bluetoothUpdate.StartUpdating();
        }
        else
        {
            _bluetoothUpdate.StopUpdating();
        }
    }

    private void RunDynamicJobForLists(IEnumerable<Component> lists)
    {
        // A single Dallas list anywhere in the tree is enough to start this updater, and with none
        // it is stopped; LLS below follows the same rule.
        if (lists.Any(component => component.ListConfig.ListType == ParameterType.Dallas))
        {
            _dallasUpdate.StartUpdating(CancellationToken.None);
        }
        else
        {
            _dallasUpdate.StopUpdating();
        }

        if (lists.Any(component => component.ListConfig.ListType == ParameterType.LLS))
        {
            _llsUpdate.StartUpdating(CancellationToken.None);
        }
        else
        {
            _llsUpdate.StopUpdating();
        }
    }
}
