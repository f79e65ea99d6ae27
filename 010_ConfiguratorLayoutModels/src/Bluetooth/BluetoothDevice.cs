/*
 * Row model for one Bluetooth device, sensor or beacon in the configurator's tables. Static
 * factories fill only the fields each kind shows: Bluetooth 3 devices (discovered, paired or
 * configured), simple and custom sensors, list sensors, stored iBeacon and Eddystone entries, and
 * live beacon scans built from a BeaconModelBase. Rows that carry DeviceNameLocalizationKey get
 * their DeviceName built later by Translate. Other rows keep the name given to the factory. Status
 * drives the localized status text and, for list and stored beacon rows, the tooltip resource key.
 */
using System.Text.Json.Serialization;
using Configurator.LayoutModels.Bluetooth.Beacons;
using Configurator.LayoutModels.Localization;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.LayoutModels.Bluetooth;

public class BluetoothDevice : ITranslatable
{
    /// <summary>
    /// Sensor factories also use this value as the DeviceNameLocalizationKey, so it must match a
    /// translation key there.
    /// </summary>
    public string ModalName { get; set; } = string.Empty;

    public int SensorNumber { get; set; }

    public bool Dynamic { get; set; }

    public bool HasNoEdit { get; set; }

    /// <summary>
    /// JsonIgnoreCondition.Never forces these properties into the JSON even when null or default,
    /// overriding any global ignore setting.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.Never)]
    public string? DeviceNameLocalizationKey { get; set; }

    /// <summary>
    /// When above zero, Translate appends this number to the translated name. Zero leaves the name
    /// bare.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.Never)]
    public int SensorIndexForLocalization { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.Never)]
    public string? DeviceName { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.Never)]
    public string? Id { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.Never)]
    public string? Name { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.Never)]
    public string? Rssi { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.Never)]
    public BluetoothDeviceStatus Status { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.Never)]
    public string StatusLocalized => Resources.ResourceManager.GetString(Status.ToString()) ?? Status.ToString();

    [JsonIgnore(Condition = JsonIgnoreCondition.Never)]
    public string? MacAddress { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.Never)]
    public bool AutoConnect { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.Never)]
    public string? BatteryVoltage { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.Never)]
    public string? Temperature { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.Never)]
    public string? InstanceId { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.Never)]
    public string? NamespaceId { get; set; }

    [JsonIgnore(Condition = JsonIgnoreCondition.Never)]
    public string? MajorMinor { get; set; }

    /// <summary>
    ///     Resource key for the tooltip
    /// </summary>
    public string? Tooltip { get; set; }

    /// <summary>
    /// The discovered and paired factories differ only in Status. Both mark the row Dynamic and use
    /// the name for both Name and DeviceName.
    /// </summary>
    public static BluetoothDevice CreateBT3DiscoveredDevice(string modalName, string name, string mac, int id) => new()
    {
        ModalName = modalName,
        DeviceName = name,
        SensorNumber = id,
        MacAddress = mac,
        Name = name,
        Status = BluetoothDeviceStatus.Discovered,
        Dynamic = true
    };

    public static BluetoothDevice CreateBT3PairedDevice(string modalName, string name, string mac, int id) => new()
    {
        ModalName = modalName,
        DeviceName = name,
        SensorNumber = id,
        MacAddress = mac,
        Name = name,
        Status = BluetoothDeviceStatus.Paired,
        Dynamic = true
    };

    /// <summary>
    /// A configured Bluetooth 3 device is not Dynamic and has no SensorNumber. AutoConnect is on,
    /// and the device name can differ from Name.
    /// </summary>
    public static BluetoothDevice CreateBT3ConfiguredDevice(string modalName, string deviceName, string name, string mac) => new()
    {
        ModalName = modalName,
        DeviceName = deviceName,
        MacAddress = mac,
        Name = name,
        AutoConnect = true,
        Status = BluetoothDeviceStatus.Configured
    };

    /// <summary>
    /// DeviceName stays unset here; Translate fills it from the modalName key.
    /// </summary>
    public static BluetoothDevice CreateSimpleSensor(string modalName, bool hasNoEdit = false) => new()
    {
        HasNoEdit = hasNoEdit,
        DeviceNameLocalizationKey = modalName,
        ModalName = modalName,
        Status = BluetoothDeviceStatus.Configured
    };

    public static BluetoothDevice CreateCustomSensor(string modalName, string mac) => new()
    {
        DeviceNameLocalizationKey = modalName,
        ModalName = modalName,
        MacAddress = mac,
        Status = BluetoothDeviceStatus.Configured
    };

    /// <summary>
    /// The id serves as both the sensor number and the name suffix. The tooltip key is the status
    /// plus " (Tooltip)", e.g. "Disabled (Tooltip)", and becomes null when the resource is missing.
    /// </summary>
    public static BluetoothDevice CreateSensorFromList(string modalName, string name, int id, BluetoothDeviceStatus status) => new()
    {
        DeviceNameLocalizationKey = modalName,
        SensorIndexForLocalization = id,
        SensorNumber = id,
        ModalName = modalName,
        Name = name,
        Status = status,
        Tooltip = Resources.ResourceManager.GetString($"{status} (Tooltip)")
    };

    /// <summary>
    /// MajorMinor joins the two parts, e.g. "0001" and "0002" give "0001 / 0002". Only Disabled or
    /// Ignored rows get a tooltip; every other status gets an empty string.
    /// </summary>
    public static BluetoothDevice CreateIBeacon(string modalName, int id, string uuid, string major,
        string minor, int sensorNumber, BluetoothDeviceStatus status) => new()
    {
        DeviceNameLocalizationKey = modalName,
        SensorIndexForLocalization = id,
        SensorNumber = sensorNumber,
        Id = uuid,
        ModalName = modalName,
        MajorMinor = major + " / " + minor,
        Status = status,
        Tooltip = status is BluetoothDeviceStatus.Disabled or BluetoothDeviceStatus.Ignored ? Resources.ResourceManager.GetString($"{status} (Tooltip)") : string.Empty
    };

    public static BluetoothDevice CreateEddystone(string modalName, int id, string namespaceId,
        string instanceId, int sensorNumber, BluetoothDeviceStatus status) => new()
    {
        DeviceNameLocalizationKey = modalName,
        SensorIndexForLocalization = id,
        SensorNumber = sensorNumber,
        ModalName = modalName,
        InstanceId = instanceId,
        NamespaceId = namespaceId,
        Status = status,
        Tooltip = status is BluetoothDeviceStatus.Disabled or BluetoothDeviceStatus.Ignored ? Resources.ResourceManager.GetString($"{status} (Tooltip)") : string.Empty
    };

    /// <summary>
    /// Live scan row with no localization key, so Translate leaves DeviceName as modalName.
    /// Readings get units only when their flag bit is set, e.g. RSSI -70 becomes "-70 dBm". An Id
    /// shorter than 40 characters leaves Id empty and MajorMinor as " / ".
    /// </summary>
    public static BluetoothDevice CreateIBeaconOnline(string modalName, BeaconModelBase beaconModel) => new()
    {
        Dynamic = true,
        DeviceName = modalName,
        Id = beaconModel.IbeaconUuid,
        MajorMinor = beaconModel.IbeaconMajor + " / " + beaconModel.IbeaconMinor,
        Status = BluetoothDeviceStatus.Discovered,
        Rssi = beaconModel.RssiAvailable ? $"{beaconModel.Rssi} dBm" : string.Empty,
        Temperature = beaconModel.TemperatureAvailable ? $"{beaconModel.Temperature} °C" : string.Empty,
        BatteryVoltage = beaconModel.BatteryVoltageAvailable ? $"{beaconModel.BatteryVoltage} mV" : string.Empty
    };

    /// <summary>
    /// Same as the iBeacon scan row, but the Id is sliced as Eddystone namespace and instance
    /// parts, which are empty when the Id is shorter than 32 characters.
    /// </summary>
    public static BluetoothDevice CreateEddystoneOnline(string modalName, BeaconModelBase beaconModel) => new()
    {
        Dynamic = true,
        DeviceName = modalName,
        InstanceId = beaconModel.EddystoneInstanceId,
        NamespaceId = beaconModel.EddystoneNamespaceId,
        Status = BluetoothDeviceStatus.Discovered,
        Rssi = beaconModel.RssiAvailable ? $"{beaconModel.Rssi} dBm" : string.Empty,
        Temperature = beaconModel.TemperatureAvailable ? $"{beaconModel.Temperature} °C" : string.Empty,
        BatteryVoltage = beaconModel.BatteryVoltageAvailable ? $"{beaconModel.BatteryVoltage} mV" : string.Empty
    };

    /// <summary>
    /// Replaces DeviceName with the translated key and appends the index when it is positive. For
    /// example, a key translated as "Sensor" with index 3 gives "Sensor 3". Rows without a key keep
    /// their factory name.
    /// </summary>
    public void Translate(IConfigurationTranslator translator)
    {
        if (string.IsNullOrEmpty(DeviceNameLocalizationKey))
        {
            return;
        }

        DeviceName = translator.GetString(DeviceNameLocalizationKey, string.Empty);
        if (SensorIndexForLocalization > 0)
        {
            DeviceName += $" {SensorIndexForLocalization}";
        }
    }
}
