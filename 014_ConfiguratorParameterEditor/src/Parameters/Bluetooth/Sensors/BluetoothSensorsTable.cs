/*
 * Holds the fixed catalogue of known Bluetooth sensors, keyed by the names
 * BluetoothParameterHelper looks up, together with the configuration classes that give each entry
 * its sensor type. Most entries pass parameter ids and values to the SensorConfiguration base
 * constructor, while the beacon entries pass a generated pattern and a detection mode id instead.
 * The mutable dictionary stays private, and callers see only an immutable copy made on each read
 * of PublicSensorsTable.
 */
using System.Collections.Immutable;
using System.Text.RegularExpressions;
using Configurator.LayoutModels.Enums;

namespace Configurator.ParameterEditor.Parameters.Bluetooth.Sensors
{
    public static partial class BluetoothSensorsTable
    {
        /// <summary>
        /// The numbered CustomSensor, TZBTSensor and NBLReader entries share the enable and disable
        /// ids 1200, 1250, 1300 and 1350 and differ only in the enable value ("3", "1" and "4"), so
        /// slot n of each family writes the same id. Every family disables with "0" on its enable
        /// id. The last argument of the CustomSensor, TZBTSensor, NBLReader and EyeSensorMac
        /// entries is the slot id plus 2, 1, 2 and 4 respectively. IBeacon, Eddystone and
        /// UniversalBle share detection mode id 134, while EyeBeacon uses 149.
        /// </summary>
        private static readonly Dictionary<string, SensorConfiguration> SensorsTable = new()
        {
            {"CustomSensor1", new CustomSensorConfiguration(1200, "3", 1200, "0", 1202)}, 
            {"CustomSensor2", new CustomSensorConfiguration(1250, "3", 1250, "0", 1252)}, 
            {"CustomSensor3", new CustomSensorConfiguration(1300, "3", 1300, "0", 1302)},
            {"CustomSensor4", new CustomSensorConfiguration(1350, "3", 1350, "0", 1352)},

            {"TZBTSensor1", new TzbtSensorConfiguration(1200, "1", 1200, "0", 1201)},
            {"TZBTSensor2", new TzbtSensorConfiguration(1250, "1", 1250, "0", 1251)},
            {"TZBTSensor3", new TzbtSensorConfiguration(1300, "1", 1300, "0", 1301)},
            {"TZBTSensor4", new TzbtSensorConfiguration(1350, "1", 1350, "0", 1351)}, 
            
            {"EyeSensorMac1", new EyeSensorByMacConfiguration(70078, "5", 70078, "0", 1204)},
            {"EyeSensorMac2", new EyeSensorByMacConfiguration(70079, "5", 70079, "0", 1254)},
            {"EyeSensorMac3", new EyeSensorByMacConfiguration(70080, "5", 70080, "0", 1304)},
            {"EyeSensorMac4", new EyeSensorByMacConfiguration(70081, "5", 70081, "0", 1354)},
            
            {"EyeSensorName", new EyeSensorNameConfiguration()},
            {"EyeBeaconSensor", new EyeBeaconConfiguration(149)},
            
            {"IBeaconSensor", new IBeaconConfiguration(IBeaconUuidRegex(), 134)},
            {"EddystoneSensor", new EddystoneConfiguration(EddystoneUuidRegex(), 134)},

            {"NBLReader1", new NblReaderConfiguration(1200, "4", 1200, "0", 1202)},
            {"NBLReader2", new NblReaderConfiguration(1250, "4", 1250, "0", 1252)},
            {"NBLReader3", new NblReaderConfiguration(1300, "4", 1300, "0", 1302)},
            {"NBLReader4", new NblReaderConfiguration(1350, "4", 1350, "0", 1352)},
            
            {"UniversalBle", new UniversalSensorConfiguration(134)},
            {"Bluetooth30Link", new Bt30LinkConfiguration(807, ["1","2","3","4","5"], 807, "0", 804,805)}
        };
        
        /// <summary>
        /// Every read builds a new ImmutableDictionary from the private table, so callers cannot
        /// change the catalogue but each read copies every entry.
        /// </summary>
        public static ImmutableDictionary<string, SensorConfiguration> PublicSensorsTable =>
            SensorsTable.ToImmutableDictionary();
        
        /// <summary>
        /// Both groups are optional but the dash is not, so the pattern matches "-" alone, 20 hex
        /// digits then a dash, a dash then 12 hex digits, or both, in either letter case.
        /// </summary>
        [GeneratedRegex("^(?<namespaceid>[0-9a-fA-F]{20})?-(?<instanceid>[0-9a-fA-F]{12})?$")]
        private static partial Regex EddystoneUuidRegex();
        
        /// <summary>
        /// Same shape for iBeacon: a 32-hex-digit uuid, a 4-digit major and a 4-digit minor, each
        /// optional, but both dashes are required, so "--" matches.
        /// </summary>
        [GeneratedRegex("^(?<uuid>[0-9a-fA-F]{32})?-(?<major>[0-9a-fA-F]{4})?-(?<minor>[0-9a-fA-F]{4})?$")]
        private static partial Regex IBeaconUuidRegex();
    }

    /// <summary>
    /// This is the only configuration that passes an array of allowed enable values and both a mac
    /// id and a name id to the base; its table entry uses "1" to "5" on id 807, with 804 and 805 as
    /// the trailing ids.
    /// </summary>
    internal class Bt30LinkConfiguration : SensorConfiguration
    {
        public override BluetoothSensorType Type => BluetoothSensorType.Bluetooth30Link;

        public Bt30LinkConfiguration(int enableId, string[] allowedValues, int disableId, string disableValue, int mac,
            int name) : base(enableId,
            allowedValues, disableId, disableValue, mac, name)
        {
        }
    }

    internal class CustomSensorConfiguration : SensorConfiguration
    {
        public override BluetoothSensorType Type => BluetoothSensorType.CustomSensor;

        public CustomSensorConfiguration(int enableId, string enableValue, int disableId, string disableValue, int mac) : base(enableId,
            enableValue, disableId, disableValue, mac)
        {
        }
    }

    internal class EddystoneConfiguration : SensorConfiguration
    {
        public override BluetoothSensorType Type => BluetoothSensorType.Eddystone;

        /// <summary>
        /// Passes the Eddystone pattern and a detection mode id rather than enable and disable
        /// parameters.
        /// </summary>
        public EddystoneConfiguration(Regex regex, int detectionModeId) : base(regex, detectionModeId)
        {
        }
    }

    internal class EyeBeaconConfiguration : SensorConfiguration
    {
        public override BluetoothSensorType Type => BluetoothSensorType.EyeBeacon;

        /// <summary>
        /// Passes only a detection mode id to the base.
        /// </summary>
        public EyeBeaconConfiguration(int detectionModeId) : base(detectionModeId)
        {
        }
    }

    internal class EyeSensorByMacConfiguration : SensorConfiguration
    {
        public override BluetoothSensorType Type => BluetoothSensorType.EyeSensorByMac;

        public EyeSensorByMacConfiguration(int enableId, string enableValue, int disableId, string disableValue,
            int mac) : base(enableId,
            enableValue, disableId, disableValue, mac)
        {
        }
    }

    /// <summary>
    /// Uses the base's parameterless constructor, so it carries no ids of its own; the helper makes
    /// no change for it on add and clears a list slot for it on removal.
    /// </summary>
    internal class EyeSensorNameConfiguration : SensorConfiguration
    {
        public override BluetoothSensorType Type => BluetoothSensorType.EyeSensorByName;
    }

    internal class IBeaconConfiguration : SensorConfiguration
    {
        public override BluetoothSensorType Type => BluetoothSensorType.IBeacon;
        public IBeaconConfiguration(Regex regex, int detectionModeId) : base(regex, detectionModeId)
        {
        }
    }

    internal class NblReaderConfiguration : SensorConfiguration
    {
        /// <summary>
        /// Its type is NblSensor, while its table keys are NBLReader1 to NBLReader4.
        /// </summary>
        public override BluetoothSensorType Type => BluetoothSensorType.NblSensor;

        public NblReaderConfiguration(int enableId, string enableValue, int disableId, string disableValue,
            int macId) : base(
            enableId, enableValue, disableId, disableValue, macId)
        {
        }
    }
}
