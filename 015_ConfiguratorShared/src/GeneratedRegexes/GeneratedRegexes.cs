using System.Text.RegularExpressions;

namespace Configurator.Shared.GeneratedRegexes;

public static partial class GeneratedRegexes
{
    /// <summary>
    /// A firmware version such as 03.27.10 (group 1), optionally followed by a revision such as
    /// Rev.05 (group 2).
    /// </summary>
    [GeneratedRegex(@"(\d+(?:\.\d+){1,3})(?:\.([A-Za-z]+\.\d+))?")]
    public static partial Regex VersionRegex { get; }
}
