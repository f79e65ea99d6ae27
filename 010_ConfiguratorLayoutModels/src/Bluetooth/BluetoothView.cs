/*
 * Top-level Bluetooth page model: the device rows, their modals and one dialog. Column captions
 * are read from Resources each time they are accessed rather than stored. Translate touches only
 * the dialog.
 */
using System.Text.Json.Serialization;
using Configurator.LayoutModels.Dialogs;
using Configurator.LayoutModels.Localization;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.LayoutModels.Bluetooth;

public class BluetoothView : ILayoutElement, ITranslatable
{
    /// <summary>
    /// Only the modals count as children; the devices and the dialog are not exposed here.
    /// </summary>
    [JsonIgnore] public IEnumerable<ILayoutElement> ChildElements => BluetoothModals;

    public string DeviceNameCaption => Resources.DeviceName;

    public string StatusCaption => Resources.Status;

    public string MacAddressCaption => Resources.MacAddress;

    public string UuidCaption => Resources.Uuid;

    public string NamespaceIdCaption => Resources.NamespaceId;

    public string InstanceIdCaption => Resources.InstanceId;

    public string NameCaption => Resources.Name;

    public string VoltageCaption => Resources.Voltage;

    public string TemperatureCaption => Resources.Temperature;

    public string AutoConnectCaption => Resources.AutoConnect;

    public string RssiSignalStrenghtCaption => Resources.RssiSignalStrenght;

    public Dialog BluetoothDialog { get; set; } = new();

    public List<BluetoothDevice> BluetoothDevices { get; set; } = new();

    public List<BluetoothModal> BluetoothModals { get; set; } = new();

    /// <summary>
    /// Devices and modals have their own Translate methods, and nothing here calls them.
    /// </summary>
    public void Translate(IConfigurationTranslator translator)
    {
        BluetoothDialog?.Translate(translator);
    }
}
