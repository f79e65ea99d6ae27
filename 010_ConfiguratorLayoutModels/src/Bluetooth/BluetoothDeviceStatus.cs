/*
 * States of a Bluetooth device row, serialized by name; BluetoothDevice also uses each name as a
 * resource key.
 */
using System.Text.Json.Serialization;

namespace Configurator.LayoutModels.Bluetooth;

[JsonConverter(typeof(JsonStringEnumConverter))]
public enum BluetoothDeviceStatus
{
    Configured,
    Connected,
    Discovered,
    Paired,
    Disabled,
    Ignored,
    EyeDisabled,
    EyeIgnored
}
