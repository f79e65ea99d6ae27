/*
 * Exposes static methods that JavaScript can call through Blazor interop to refresh layout models.
 * Each method passes the received object to a layout service, which is expected to update it in
 * place, and then returns that same object. The script side therefore gets the updated state back
 * as the serialized return value.
 */
using Configurator.LayoutModels.Bluetooth;
using Configurator.LayoutModels.CustomTable;
using Configurator.LayoutModels.DeviceGuide;
using Configurator.LayoutServices;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace Configurator.Blazor.Components
{
    public class LayoutHelperBase : ComponentBase
    {
        [JSInvokable("UpdateBluetoothView")]
        public static BluetoothView UpdateBluetoothView(BluetoothView bluetoothView)
        {
            Configurator.LayoutServices.LayoutHelper.UpdateLayoutElementWithLatestValues(bluetoothView);
            return bluetoothView;
        }

        [JSInvokable("UpdateCustomTable")]
        public static CustomTable UpdateCustomTable(CustomTable customTable)
        {
            Configurator.LayoutServices.LayoutHelper.UpdateLayoutElementWithLatestValues(customTable);
            return customTable;
        }

        [JSInvokable("UpdateDeviceGuide")]
        public static DeviceGuide UpdateDeviceGuide(DeviceGuide deviceGuide)
        {
            DeviceGuideHelper.UpdateDeviceGuide(deviceGuide);
            return deviceGuide;
        }

        /// <summary>
        /// The step index goes to DeviceGuideHelper as it was received; this method does no range
        /// check and performs no other update.
        /// </summary>
        [JSInvokable("SetStepAsCompleted")]
        public static DeviceGuide SetStepAsCompleted(DeviceGuide deviceGuide, int stepIndex)
        {
            DeviceGuideHelper.SetStepAsCompleted(deviceGuide, stepIndex);
            return deviceGuide;
        }
    }
}
