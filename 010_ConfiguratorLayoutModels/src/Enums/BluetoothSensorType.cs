/*
 * Bluetooth sensor kinds with explicit values 0 to 9, so reordering the members keeps each kind's
 * number.
 */
namespace Configurator.LayoutModels.Enums;

public enum BluetoothSensorType
{
    EyeSensorByMac = 0,
    EyeSensorByName = 1,
    CustomSensor = 2,
    NblSensor = 3,
    TZBTSensor = 4,
    EyeBeacon = 5,
    IBeacon = 6,
    Eddystone = 7,
    Universal = 8,
    Bluetooth30Link = 9
}
