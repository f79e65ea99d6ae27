using System.Reflection;
using Configurator.Shared.Models.FELayout;

namespace ConfiguratorReact.ElectronNET.Updater;

/// <summary>
/// Release notes as the client shows them: a paragraph per version, headed by the version and a
/// subtitle, with the version's note lines as a bulleted list.
/// </summary>
internal static class ReleaseNotesParser
{
    private const string VersionHeading = "## ";

    /// <summary>
    /// Reads the ReleaseNotes.md embedded in this assembly, where "## 1.2.3" heads the lines of
    /// each version; without it there are no notes.
    /// </summary>
    public static List<FEParagraph> GenerateReleaseNotesFromMd()
    {
        var assembly = Assembly.GetExecutingAssembly();
        using var stream = assembly.GetManifestResourceStream(assembly.GetName().Name + ".ReleaseNotes.md");
        if (stream is null)
        {
            return [];
        }

        var sections = new StreamReader(stream).ReadToEnd().Split("\n" + VersionHeading);
        return sections
            .Select(section => section.StartsWith(VersionHeading) ? section[VersionHeading.Length..] : section)
            .Where(section => !string.IsNullOrWhiteSpace(section))
            .Select(section => section.Split('\n', 2))
            .Select(lines => CreateVersionNotes(lines[0].Trim(), lines.Length > 1 ? lines[1] : string.Empty, string.Empty))
            .ToList();
    }

    /// <summary>
    /// A note line's leading "-" or "*" is dropped, and blank lines are left out.
    /// </summary>
    public static FEParagraph CreateVersionNotes(string version, string notes, string subtitle)
    {
        var children = new List<FEElement> { new FEText(version, FETextStyle.Header3) };
        if (!string.IsNullOrWhiteSpace(subtitle))
        {
            children.Add(new FEText(subtitle, FETextStyle.Emphasis1));
        }

        var lines = (notes ?? string.Empty).Split('\n')
            .Select(line => line.Trim().TrimStart('-', '*').Trim())
            .Where(line => line.Length > 0);
        children.Add(new FEList(lines.Select(line => new FEText(line))));
        return new FEParagraph(children);
    }
}
