/*
 * Works out which metadata document type an XML file or embedded resource holds by matching its
 * bare name against an anchored regex for each type, and lists candidate files from a directory or
 * from an assembly's resources. Unrecognised names produce a warning and a null type rather than
 * an exception. Array.Find returns the first matching entry, so the order of the table matters
 * wherever two patterns could match the same name.
 */
using System.Reflection;
using System.Text.RegularExpressions;
using MetadataGenerator.Base;
using MetadataGenerator.BaseExtension;
using MetadataGenerator.Collections;
using MetadataGenerator.Dialogs;
using MetadataGenerator.Exp;
using MetadataGenerator.Hardware;
using MetadataGenerator.IoTemplates;
using MetadataGenerator.Lists;
using MetadataGenerator.Metadata;
using MetadataGenerator.Presets;
using MetadataGenerator.SpecExp;
using MetadataGenerator.UpdateConfiguration;
using Configurator.Shared.Models.RegexValidations;
using NLog;
using ILogger = NLog.ILogger;

namespace MetadataGenerator.Helpers;

public partial class FilesLoader : IFilesLoader
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Maps each file-name pattern to the type it deserializes into. Every pattern must match the
    /// whole name: "Layout.xml" and "LayoutMetadata.xml" both map to LayoutMetadata, "Exp.12.xml"
    /// needs a numeric middle, and "Presets.default.xml" accepts any non-empty middle.
    /// </summary>
    private static readonly FileType[] FileTypes =
    [
        new(BaseXmlRegex(), typeof(Base.Configuration)),
        new(BaseExtensionRegex(), typeof(BaseExtensions)),
        new(CollectionsRegex(), typeof(CollectionConfigurations)),
        new(HardwareRegex(), typeof(HardwareVersionTypes)),
        new(ListsRegex(), typeof(ListConfigurations)),
        new(UpdateConfigurationRegex(), typeof(UpdateConfiguration.Configuration)),
        new(TemplatesRegex(), typeof(IOTemplates)),
        new(LayoutMetadataRegex(), typeof(LayoutMetadata)),
        new(TechnologyPrioritiesRegex(), typeof(TechnologyPriorities)),
        new(ExpRegex(), typeof(Exp.Exp)),
        new(PresetsRegex(), typeof(Preset)),
        new(ValidationsRegex(), typeof(ValidationsModel)),
        new(DialogsRegex(), typeof(Dialogs.Dialogs)),
        new(SpecRegex(), typeof(Spec2))
    ];

    /// <summary>
    /// Lists only the .xml files directly inside the directory, without subfolders. A path that
    /// names a file throws NotSupportedException. A path that does not exist makes
    /// File.GetAttributes throw.
    /// </summary>
    public List<string> FilterFilesFromDirectory(string path)
    {
        if (!File.GetAttributes(path).HasFlag(FileAttributes.Directory))
        {
            _logger.Error("Metadata can not be loaded from single file");
            throw new NotSupportedException("Metadata can not be loaded from single file");
        }

        var files = Directory.GetFiles(path, "*.xml");
        _logger.Info($"xml files in {path}: {files.Length}");

        return files.ToList();
    }

    /// <summary>
    ///     Find the xml file of the given document type in the given directory
    /// </summary>
    /// <typeparam name="T">Type of metadata document to find</typeparam>
    /// <param name="directoryPath">Path to the directory to search</param>
    /// <returns>Xml file path if found, otherwise null</returns>
    /// <exception cref="NotSupportedException">Thrown when the directory does not exist</exception>
    public string FindXmlFileInDirectory<T>(string directoryPath)
    {
        if (!Directory.Exists(directoryPath))
        {
            _logger.Error("Metadata can not be loaded from single file");
            throw new NotSupportedException("Metadata can not be loaded from single file");
        }

        // Looks up the table entry by exact type; a type not in the table returns null. When
        // several files match, as can happen for Exp or Presets, the first one returned by
        // Directory.GetFiles is used.
        var fileType = Array.Find(FileTypes, a => a.ObjType == typeof(T));

        if (fileType == null)
        {
            _logger.Error("File type of {FileType} is not supported", typeof(T));
            return null;
        }

        return Array.Find(Directory.GetFiles(directoryPath, "*.xml"), f => fileType.NamePattern.IsMatch(Path.GetFileName(f)));
    }

    /// <summary>
    /// Keeps resource names that start with "assemblyName.path.", ignoring case. For example, with
    /// "A" and "P", "a.p.Base.xml" is kept. Names containing "Specs" or "localization" are left
    /// out, and that check is case-sensitive.
    /// </summary>
    public List<string> FilterFilesFromAssembly(string assemblyName, string path)
    {
        var files = Assembly.Load(assemblyName).GetManifestResourceNames()
            .ToList().FindAll(f => f.StartsWith(assemblyName + "." + path + ".",
                    StringComparison.InvariantCultureIgnoreCase) && !f.Contains("Specs") &&
                                   !f.Contains("localization"));
        _logger.Info($"xml files in assembly {assemblyName} {path}: {files.Count}");
        return files.ToList();
    }

    public Type GetObjectType(string assemblyName, string filePath, string rootFilePath)
    {
        // Strips the resource prefix to leave the bare file name. With assembly "A" and root "R",
        // "A.Configurations.R.Base.xml" becomes "Base.xml". If the prefix is absent, the anchored
        // patterns see the full name and the result is null.
        var filePattern = filePath.Replace(assemblyName + ".Configurations." + rootFilePath + ".", "");
        var fileType = Array.Find(FileTypes, o => o.NamePattern.IsMatch(filePattern));
        if (fileType == null)
        {
            _logger.Warn($"Type of {filePath} in {assemblyName} not recognized");
            return null;
        }

        return fileType.ObjType;
    }

    public Type GetObjectType(string filePath, bool includeFolder)
    {
        var filePattern = Path.GetFileName(filePath);
        if (includeFolder)
        {
            // Prepending the parent folder lets files in a folder be typed by the folder name.
            // "/x/Presets/default.xml" becomes "Presets.default.xml", which matches the Presets
            // pattern. By contrast, "Base.xml" in folder "Family" becomes "Family.Base.xml" and
            // matches nothing.
            filePattern = Directory.GetParent(filePath).Name + "." + filePattern;
        }

        var fileType = Array.Find(FileTypes, o => o.NamePattern.IsMatch(filePattern));
        if (fileType == null)
        {
            _logger.Warn("Type of " + filePath + " not recognized");
            return null;
        }

        return fileType.ObjType;
    }

    /// <summary>
    /// Each GeneratedRegex method gets its implementation at build time. The ^ and $ anchors force
    /// a whole-name match, so "MyBase.xml" is not treated as Base.
    /// </summary>
    [GeneratedRegex(@"^Base\.xml$")]
    private static partial Regex BaseXmlRegex();

    [GeneratedRegex(@"^BaseExtension\.xml$")]
    private static partial Regex BaseExtensionRegex();

    [GeneratedRegex(@"^Collections\.xml$")]
    private static partial Regex CollectionsRegex();

    [GeneratedRegex(@"^Hardware\.xml$")]
    private static partial Regex HardwareRegex();

    [GeneratedRegex(@"^Lists\.xml$")]
    private static partial Regex ListsRegex();

    [GeneratedRegex(@"^UpdateConfiguration\.xml$")]
    private static partial Regex UpdateConfigurationRegex();

    [GeneratedRegex(@"^Templates\.xml$")]
    private static partial Regex TemplatesRegex();

    [GeneratedRegex(@"^Layout(?:Metadata)?\.xml$")]
    private static partial Regex LayoutMetadataRegex();

    [GeneratedRegex(@"^TechnologyPriorities\.xml$")]
    private static partial Regex TechnologyPrioritiesRegex();

    /// <summary>
    /// Accepts either case for the first letter but needs at least one digit in the middle:
    /// "exp.3.xml" matches and "Exp.a.xml" does not.
    /// </summary>
    [GeneratedRegex(@"^[Ee]xp\.[0-9]+\.xml$")]
    private static partial Regex ExpRegex();

    /// <summary>
    /// Any characters between the dots are accepted, including more dots, for example
    /// "presets.a.b.xml".
    /// </summary>
    [GeneratedRegex(@"^[Pp]resets\..+\.xml$")]
    private static partial Regex PresetsRegex();

    [GeneratedRegex(@"^Validations\.xml$")]
    private static partial Regex ValidationsRegex();

    [GeneratedRegex(@"^Dialogs\.xml$")]
    private static partial Regex DialogsRegex();

    [GeneratedRegex(@"^Spec\.xml$")]
    private static partial Regex SpecRegex();
}
