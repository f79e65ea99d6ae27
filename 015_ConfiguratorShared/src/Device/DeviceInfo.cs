/*
 * Parses a device's key/value info response into a snapshot of identity, firmware, SIM and feature
 * data. The constructor first filters the pairs down to integer keys with printable, non-null
 * values. It then builds a second map holding only those values that parse as integers. Text
 * fields are read from the first map, and flags and counters from the second. Static helpers build
 * the display firmware string, choosing the Ft or FMB format from the device family or from the
 * hardware version prefix.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Configurator.Base.Device;
using Configurator.Shared.Communication;
using Configurator.Shared.DeviceInternalStatuses;
using Configurator.Shared.Firmware;
using Configurator.Shared.Hardware;

namespace Configurator.Shared.Device;

[DebuggerDisplay("HwVersion={HwVersion} FirmwareVersion={FirmwareVersion}")]
public class DeviceInfo
{
    /// <summary>
    /// SIM status strings as the device reports them.
    /// </summary>
    public static class FmbSimStates
    {
        public const string Working = "WORKING";
        public const string NeedPin = "NEED PIN";
        public const string NeedPuk = "NEED PUK";
        public const string Absent = "ABSENT";
        public const string Init = "INIT";
        public const string Entering = "ENTERING";
    }

    public string HwVersion { get; }
    public string Imei { get; }
    public Version ConfigurationVersion { get; }
    public Version FirmwareVersion { get; }
    public string FirmwareRevision { get; }
    public int ActiveSim { get; }
    public string Sim1Status { get; }
    public string Sim2Status { get; }
    public int ActiveSimRetryLeft { get; }
    public bool InfoAvailable { get; }
    public bool KeywordSupported { get; }
    public bool Authorized { get; set; }
    public bool ActiveSimLockEnabled { get; }
    public bool ReadRecordsEnabled { get; }
    public int SpecId { get; }
    public FwHwFeatures FwHwFeatures { get; }
    public TetraFeatures TetraFeatures { get; set; }
    public HardwareInformation HardwareInformation { get; }
    public bool SupportXimMinification { get; }
    public string BlueFirmwareVersion { get; set; }
    public bool LvcanIsPresent { get; set; }

    /// <summary>
    /// Needs both SIM status fields to be non-empty; a null response list leaves them null, so
    /// Valid is false.
    /// </summary>
    public bool Valid => !(string.IsNullOrEmpty(Sim1Status) || string.IsNullOrEmpty(Sim2Status));

    public string FirmwareVersionString =>
        FormatFirmwareVersionString(FirmwareVersion, FirmwareRevision, HwVersion);


    public DeviceInfo(IEnumerable<ResponseValueT<string, string>> responseValues)
    {
        // A null list leaves every property at its default: InfoAvailable is false, the feature
        // objects are null and SpecId is 0.
        if (responseValues == null)
        {
            return;
        }

        FwHwFeatures = new FwHwFeatures();
        TetraFeatures = new TetraFeatures();
        HardwareInformation = new HardwareInformation();
        InfoAvailable = true;
        // Used when key 11 is absent.
        SpecId = 1;
        BlueFirmwareVersion = "-"; // BLUETOOTH not installed

        var validValues = GetValidValues(responseValues);
        var intValues = GetIntValues(validValues);

        // Each listed key sets one property; all other keys are ignored.
        foreach (var pair in validValues)
            switch (pair.Key)
            {
                case 0:
                    // A malformed version string throws, and the exception leaves the constructor.
                    FirmwareVersion = new Version(pair.Value);
                    break;

                case 1:
                    // Dropping the last version part, e.g. 110.0.56.1234 to 110.0.56.0
                    var version = Version.Parse(pair.Value);
                    var strVersion = $"{version.Major}.{version.Minor}.{version.Build}.0";
                    ConfigurationVersion = Version.Parse(strVersion);
                    break;
                case 2:
                    HwVersion = pair.Value;
                    break;
                case 3:
                    Imei = pair.Value;
                    break;
                case 5:
                    Sim1Status = pair.Value;
                    break;
                case 6:
                    Sim2Status = pair.Value;
                    break;
                case 12:
                    // A value that is not an unsigned 64-bit number leaves the features at their
                    // defaults.
                    if (ulong.TryParse(pair.Value, out var featureValue))
                        FwHwFeatures.Set(featureValue);
                    break;
                case 13:
                    FirmwareRevision = pair.Value;
                    break;
                case 14:
                    // Splits on colons and drops empty parts, so "a::b" gives ["a", "b"].
                    var hwData = pair.Value.Split([":"], StringSplitOptions.RemoveEmptyEntries);
                    HardwareInformation.Set(hwData);
                    break;
            }

        foreach (var pair in intValues)
            switch (pair.Key)
            {
                case 4:
                    ActiveSim = pair.Value;
                    break;
                case 7:
                    ActiveSimRetryLeft = pair.Value;
                    break;
                case 8:
                    // The key's presence alone marks keyword support; only the value 1 means
                    // authorized.
                    KeywordSupported = true;
                    Authorized = pair.Value.Equals(1);
                    break;
                case 9:
                    ActiveSimLockEnabled = pair.Value.Equals(1);
                    break;
                case 10:
                    ReadRecordsEnabled = pair.Value.Equals(1);
                    break;
                case 11:
                    SpecId = pair.Value;
                    break;
                case 16:
                    SupportXimMinification = pair.Value.Equals(1);
                    break;
            }
    }

    public static string FormatFirmwareVersionString(Version firmwareVersion, string firmwareRevision,
        string hwVersion, DeviceFamily deviceFamily = DeviceFamily.Unknown)
    {
        // A known family decides directly; only Unknown falls back to the hardware version, where
        // an "ft" prefix in any case selects the Ft format.
        var isFt = deviceFamily == DeviceFamily.Ft;
        if (deviceFamily == DeviceFamily.Unknown)
        {
            isFt = hwVersion?.StartsWith("ft", StringComparison.InvariantCultureIgnoreCase) ?? false;
        }
        
        // A null version becomes null and prints as empty, so revision "5" alone yields ".Rev.5".
        var version = firmwareVersion?.ToString();
        if (!isFt)
            return FormatFmbFirmwareVersionString(version, firmwareRevision);

        return FormatFtFirmwareVersionString(version, firmwareRevision);
    }

    private static string FormatFmbFirmwareVersionString(string firmwareVersion, string firmwareRevision)
    {
        if (string.IsNullOrEmpty(firmwareRevision))
            return firmwareVersion;

        return $"{firmwareVersion}.Rev.{firmwareRevision}";
    }

    private static string FormatFtFirmwareVersionString(string firmwareVersion, string firmwareRevision)
    {
        if (string.IsNullOrEmpty(firmwareRevision))
            return firmwareVersion;

        return $"{firmwareVersion}-{firmwareRevision}";
    }

    /// <summary>
    /// Keeps pairs whose value is non-null and fully printable and whose key parses as an integer;
    /// two keys parsing to the same integer, such as "1" and "01", make ToDictionary throw.
    /// </summary>
    private static Dictionary<int, string> GetValidValues(IEnumerable<ResponseValueT<string, string>> responseValues) =>
        responseValues
            .Where(r => r.Value != null)
            .Where(r => r.Value.ToString().All(Helpers.AsciiHelper.IsPrintableCharacter))
            .Where(r => int.TryParse(r.Key.ToString(), out int _))
            .ToDictionary(k => int.Parse(k.Key.ToString()), v => v.Value.ToString());

    /// <summary>
    /// A value such as "12" lands in both maps, so the constructor can read a key as text or as a
    /// number.
    /// </summary>
    private static Dictionary<int, int> GetIntValues(Dictionary<int, string> responseValues) =>
        responseValues
            .Where(v => int.TryParse(v.Value.ToString(), out _))
            .ToDictionary(k => int.Parse(k.Key.ToString()), v => int.Parse(v.Value.ToString()));
}
