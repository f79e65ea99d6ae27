/*
 * ToVersion turns blank input into 0.0.0 and otherwise parses it with System.Version.
 * ExpandHwVersions lazily splits a hardware pattern into uppercase NAME:number entries and expands
 * bracketed ranges.
 */
using System.Text.RegularExpressions;
using MetadataGenerator.Helpers;

namespace MetadataGenerator.Extensions
{
    public static partial class StringExtensions
    {
        public static Version ToVersion(this string version)
        {
            if (string.IsNullOrWhiteSpace(version))
            {
                return new Version(0, 0, 0);
            }

            return new Version(version);
        }

        public static IEnumerable<string> ExpandHwVersions(this string hwVersions)
        {
            MatchCollection matches = VersionMatchRegex().Matches(hwVersions);
            // As an iterator, it throws on first enumeration, not when called. Text between
            // matches is skipped, so a pattern is rejected only when nothing matches.
            if (matches.Count == 0)
            {
                throw new InvalidConfigurationException($"Hardware version pattern '{hwVersions}' is not valid.");
            }

            foreach (Match match in matches)
            {
                if (match.Groups["single"].Success)
                {
                    yield return match.Value.ToUpper();
                }
                else if (match.Groups["multi"].Success)
                {
                    // int.Parse throws OverflowException when a digit run exceeds the int range.
                    int from = int.Parse(match.Groups["from"].Value);
                    int to = int.Parse(match.Groups["to"].Value);

                    if (from > to)
                    {
                        throw new InvalidConfigurationException($"Specified from version '{from}' is higher than to version '{to}' in pattern '{hwVersions}'.");
                    }

                    // For AB:[2-4] this yields AB:2, AB:3 and AB:4, and equal bounds yield one
                    // entry.
                    for (int i = from; i <= to; i++)
                    {
                        string result = $"{match.Groups["name"]}:{i}";
                        yield return result.ToUpper();
                    }
                }
            }
        }
        
        /// <summary>
        /// The name group may be empty and takes only A to Z, digits and hyphens, so lowercase
        /// letters before the colon are not captured.
        /// </summary>
        [GeneratedRegex("(?<name>[A-Z-0-9]*):(?<range>(?<single>\\d+)|(?<multi>\\[(?<from>\\d+)-(?<to>\\d+)\\]))", RegexOptions.Compiled)]
        private static partial Regex VersionMatchRegex();
    }
}
