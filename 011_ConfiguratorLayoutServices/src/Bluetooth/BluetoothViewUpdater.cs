using System.Collections.Generic;
using System.Linq;
using Configurator.LayoutModels;
using Configurator.LayoutModels.Bluetooth;
using Configurator.LayoutModels.Extensions;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Web;

namespace Configurator.LayoutServices.Bluetooth;

/// <summary>
/// Service for updating the Bluetooth view in the layouts.
/// </summary>
public static class BluetoothViewUpdater
{
    /// <summary>
    /// Updates the Bluetooth view.
    /// </summary>
    /// <param name="layoutElement">The root layout element.</param>
    /// <param name="parameterContexts">All parameter contexts.</param>
    /// <param name="translator">The translator service</param>
    public static void UpdateBluetoothView(ILayoutElement layoutElement, IDictionary<int, ParameterContext> parameterContexts, IConfigurationTranslator translator)
    {
        // Only the first BluetoothView found under the root is refreshed; if the layout has none,
        // nothing is changed.
        var bluetoothView = layoutElement.FindAllElements<BluetoothView>().FirstOrDefault();

        if (bluetoothView is not null)
        {
            // The list is cleared before refilling so devices from an earlier update never remain
            // or appear twice.
            bluetoothView.BluetoothDevices.Clear();
            bluetoothView.BluetoothDevices.AddRange(BluetoothSensorHelper.GetAvailableBluetoothDevicesList(parameterContexts, bluetoothView.BluetoothModals));
            // The dialog is updated only after the device list is rebuilt, so it reflects the
            // current devices.
            BluetoothSensorHelper.UpdateBluetoothDialog(bluetoothView.BluetoothDialog, bluetoothView.BluetoothDevices);

            // Translation runs last, on the freshly built entries.
            foreach (var device in bluetoothView.BluetoothDevices)
            {
                device.Translate(translator);
            }
        }
    }
}
