/*
 * Decides whether a feature is on for a device from its family and firmware version string.
 * IsFeatureEnabled first rejects other families, then accepts default-on features, then requires
 * both version strings before comparing them. The comparison depends on the family: one family
 * uses semantic-version precedence, and two others use a regex-based parse into a Version plus a
 * trailing minor number.
 */
using System.Text.RegularExpressions;
using Configurator.Base.Device;
using Configurator.Shared.GeneratedRegexes;
using Semver;

namespace Configurator.Shared.Configuration;

public record DynamicOnlineFeature(bool IsEnabledByDefault, DeviceFamily DeviceFamily, string MinFwVersion = null)
{
    public bool IsFeatureEnabled(DeviceFamily deviceFamily, string firmwareVersion)
    {
        if (deviceFamily != DeviceFamily)
            return false;

        if (IsEnabledByDefault)
            return true;

        // A missing current or minimum version fails closed, so a feature that is not on by
        // default is never enabled without both.
        if (string.IsNullOrWhiteSpace(firmwareVersion) || string.IsNullOrWhiteSpace(MinFwVersion))
            return false;

        return IsFirmwareVersionSatisfied(deviceFamily, firmwareVersion);
    }

    private  bool IsFirmwareVersionSatisfied(DeviceFamily deviceFamily, string firmwareVersion)
    {
        // Families other than the three listed throw NotSupportedException instead of returning
        // false.
        var satisfied = deviceFamily switch
        {
            DeviceFamily.GroFamily => IsFmbFirmwareVersionSatisfied(firmwareVersion),
            DeviceFamily.Gat1Family => IsFmbFirmwareVersionSatisfied(firmwareVersion),
            DeviceFamily.FieldTerminalFamily => IsFtFirmwareVersionSatisfied(firmwareVersion),
            _ => throw new NotSupportedException($"Dynamic feature minimum firmware version constraint is not supported for {deviceFamily} family")
        };

        return satisfied;
    }

    private  bool IsFtFirmwareVersionSatisfied(string firmwareVersion)
    {
        var minSemantic = SemVersion.Parse(MinFwVersion, SemVersionStyles.Any);
        var currSemantic = SemVersion.Parse(firmwareVersion, SemVersionStyles.Any);

        // Zero or below means the current version ranks the same as or above the minimum, e.g. a
        // minimum of 1.2.0 against 1.3.0 passes.
        return minSemantic.ComparePrecedenceTo(currSemantic) <= 0;
    }

    private  bool IsFmbFirmwareVersionSatisfied(string firmwareVersion)
    {
        // The first tuple item is a whole Version, not a bare major number, so these comparisons
        // order all of its components before the minor is looked at.
        var (minMajorVersion, minMinorVersion) = ParseFmbVersion(MinFwVersion);
        var (currMajorVersion, currMinorVersion) = ParseFmbVersion(firmwareVersion);

        // Major mismatch — outside the constraint's target version line
        if (minMajorVersion > currMajorVersion)
            return false;

        if (minMajorVersion < currMajorVersion)
            return true;

        // Minor version — strict >= comparison (NOT semantic)
        if (minMinorVersion > currMinorVersion)
            return false;

        return true;
    }

    private static (Version Version, int MinorVersion) ParseFmbVersion(string versionString)
    {
        var versionMatch = GeneratedRegexes.GeneratedRegexes.VersionRegex.Match(versionString);

        // Strings the regex does not match compare as version 0.0 with minor 0.
        if (!versionMatch.Success)
            return (new(0, 0), 0);

        var version = Version.Parse(versionMatch.Groups[1].Value);

        if (versionMatch.Groups.Count != 3)
            return (version, 0);

        var parts = versionMatch.Groups[2].Value.Split(".");

        var minor = 0;

        // A minor is taken only when the second group splits into exactly two dot-separated parts
        // with a numeric second part, e.g. "1.7" gives 7; otherwise the minor is 0.
        if (parts.Length == 2 && int.TryParse(parts[1], out minor))
            return (version, minor);

        return (version, 0);
    }
}
