using Configurator.Shared.Helpers;
using MetadataGenerator.Helpers;

namespace MetadataGenerator.Extensions;

/// <summary>
/// Reads and writes hardware version patterns such as "FMB:1,FMB:[3-5]" as family and
/// modification pairs.
/// </summary>
public static class HwVersionParser
{
    /// <summary>
    /// Gives one pair per modification, ranges expanded; false and null for a blank or invalid
    /// pattern.
    /// </summary>
    public static bool TryParse(string? hwVersions, out List<HwVersionStruct>? versions)
    {
        versions = null;
        if (string.IsNullOrWhiteSpace(hwVersions))
        {
            return false;
        }

        try
        {
            versions = hwVersions.ExpandHwVersions()
                .Select(version => new HwVersionStruct(version[..version.LastIndexOf(':')], int.Parse(version[(version.LastIndexOf(':') + 1)..])))
                .ToList();
            return true;
        }
        catch (InvalidConfigurationException)
        {
            return false;
        }
    }

    /// <summary>
    /// Writes each run of consecutive modifications of a family as one range, so FMB:1, FMB:2,
    /// FMB:3 and FMB:5 become "FMB:[1-3],FMB:5".
    /// </summary>
    public static string Merge(params HwVersionStruct[] versions)
    {
        var parts = new List<string>();
        foreach (var family in versions.GroupBy(version => version.Family))
        {
            var modifications = family.Select(version => version.HwModification).Distinct().Order().ToArray();
            for (int start = 0, end; start < modifications.Length; start = end + 1)
            {
                for (end = start; end + 1 < modifications.Length && modifications[end + 1] == modifications[end] + 1; end++)
                {
                }

                parts.Add(start == end
                    ? $"{family.Key}:{modifications[start]}"
                    : $"{family.Key}:[{modifications[start]}-{modifications[end]}]");
            }
        }

        return string.Join(",", parts);
    }
}
