/*
 * Loads per-family configuration documents, either from embedded resources in the resources
 * assembly or from a directory tree on disk, and answers queries about hardware, software,
 * presets, validations and specs from them. Each Init method resolves where a family's files live
 * and calls LoadDocuments, which deserializes them, validates the set, stores it under the family,
 * records that family's spec folders and sets its minimum configurable firmware version in the
 * shared ConfigurationsInfo. Every query reads the two maps filled during initialization, so a
 * family must be loaded before it can be queried; until then queries return null, NotDefined or
 * empty results. Documents of different types share one list per family and are picked out by
 * their runtime type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Configurator.Base.Device;
using Configurator.Shared.Configuration;
using Configurator.Shared.Configuration.ConfigurationInfo;
using Configurator.Shared.Extensions;
using Configurator.Shared.Helpers;
using Configurator.Shared.Models.Options;
using Configurator.Shared.Models.RegexValidations;
using Configurator.Shared.Web;
using EnsureThat;
using Microsoft.Extensions.Options;
using NLog;
using MetadataGenerator.BaseExtension;
using MetadataGenerator.Hardware;
using MetadataGenerator.Models;
using MetadataGenerator.Presets;
using MetadataGenerator.SpecExp;

namespace MetadataGenerator.Helpers
{
    /// <summary>
    /// Implements both the reader and the initializer interface on one object, so the documents
    /// loaded through the initializer are the same ones the reader serves.
    /// </summary>
    public class MetadataDocumentsCollector : IMetadataDocumentsCollector, IMetadataDocumentsCollectorInitializer
    {
        /// <summary>
        /// Name of the assembly whose embedded resources are read for Embedded sources; resources
        /// are listed under the prefix "Configurations." plus the family name.
        /// </summary>
        private const string AssemblyName = "ResourcesLibrary";

        /// <summary>
        /// Both bounds are 3, so the range they describe holds exactly one schema version.
        /// </summary>
        public static readonly int MinSupportedConfigurationSchemaVersion = 3;
        public static readonly int MaxSupportedConfigurationSchemaVersion = 3;
        
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IXmlHelper _serializer;
        private readonly IComponentFilter _componentFilter;
        private readonly IFilesLoader _filesLoader;
        private readonly IDynamicFeaturesChecker _dynamicFeaturesChecker;
        private readonly ConfigurationOptions _configurationOptions;
        private readonly ConfigurationsInfo _configurationsInfo;
        private readonly BasicDralavoConfiguration _dralavoConfiguration;
        
        /// <summary>
        /// Mixed list of deserialized documents per family. A family's entry is replaced as a whole
        /// when it is reloaded, and lookups return the first document of the requested type.
        /// </summary>
        private Dictionary<DeviceFamily, List<object>> _familyDocuments;
        /// <summary>
        /// Spec id plus UUID mapped to the spec's directory. Lookups scan the keys by Id alone, so
        /// the UUID is only compared later, against the caller's keys.
        /// </summary>
        private Dictionary<SpecId, string> _specLocations;

        public MetadataDocumentsCollector(IXmlHelper serializer, IComponentFilter componentFilter, IFilesLoader filesLoader,
            IDynamicFeaturesChecker dynamicFeaturesChecker, IOptions<ConfigurationOptions> configurationOptions, ConfigurationsInfo configurationsInfo,
            BasicDralavoConfiguration dralavoConfiguration)
        {
            // Only the first four dependencies are checked here; the options value is read once,
            // and the last two arguments are stored as passed.
            _serializer = EnsureArg6.IsNotNull(serializer, null, nameof(serializer));
            _componentFilter = EnsureArg6.IsNotNull(componentFilter, null, nameof(componentFilter));
            _filesLoader = EnsureArg6.IsNotNull(filesLoader, null, nameof(filesLoader));
            _dynamicFeaturesChecker = EnsureArg6.IsNotNull(dynamicFeaturesChecker, null, nameof(dynamicFeaturesChecker));
            _configurationOptions = configurationOptions.Value;
            _configurationsInfo = configurationsInfo;
            _dralavoConfiguration = dralavoConfiguration;

            // Starting with empty maps lets queries made before any Init call return their empty
            // or default results instead of failing on a null map.
            ResetCollectorData();
        }

        /// <summary>
        /// Loads every active family from embedded resources. A family without resources returns
        /// false and the loop continues, but a family that fails validation throws FormatException,
        /// and the families after it are then not loaded.
        /// </summary>
        internal void InitFromAssembly()
        {
            Logger.Info("Initializing from Assembly");

            // The feature flag changes which family names ConfigurationHelper hands back, and
            // those names become the resource path segments.
            var families = ConfigurationHelper.GetActiveFamiliesWithNames(_dynamicFeaturesChecker.HasFeatureFlag(DynamicFeature.CommonFamilyNameInAssembly));

            foreach (var (deviceFamily, familyName) in families)
            {
                InitFromAssembly(deviceFamily, familyName);
            }
        }
        
        /// <summary>
        /// Clears only the document and spec maps; minimum firmware versions already written into
        /// ConfigurationsInfo stay as they were.
        /// </summary>
        public void ResetCollectorData()
        {
            _familyDocuments = new Dictionary<DeviceFamily, List<object>>();
            _specLocations = new Dictionary<SpecId, string>();
        }

        /// <summary>
        /// Returns true only when at least one document was found, validated and stored for the
        /// family.
        /// </summary>
        public bool InitFromAssembly(DeviceFamily deviceFamily, string familyName)
        {
            Logger.Info("Initializing {DeviceFamily} configurations from Assembly", deviceFamily);
            return LoadDocuments(deviceFamily, familyName, ConfigurationSourceType.Embedded, null);
        }

        /// <summary>
        /// Embedded sources must go through InitFromAssembly; any other type is rejected before any
        /// family is touched.
        /// </summary>
        internal void InitFromFileSystem(ConfigurationSourceType sourceType, string path)
        {
            if (sourceType != ConfigurationSourceType.External && sourceType != ConfigurationSourceType.Cloud)
            {
                throw new NotSupportedException($"{nameof(InitFromFileSystem)} does not support source type of {sourceType}");
            }

            var families = ConfigurationHelper.GetActiveFamiliesWithNames(_dynamicFeaturesChecker.HasFeatureFlag(DynamicFeature.CommonFamilyNameInAssembly));

            foreach (var (family, familyName) in families)
            {
                InitFromFileSystem(family, familyName, sourceType, path);
            }
        }

        /// <summary>
        /// Returns the directory that was actually loaded, or an empty string when nothing was
        /// found there. For example, path "/cfg" and family "X" load "/cfg/X", unless "/cfg" itself
        /// holds a hardware file whose Family is "X", in which case "/cfg" is loaded.
        /// </summary>
        public string InitFromFileSystem(DeviceFamily deviceFamily, string familyName, ConfigurationSourceType sourceType, string path)
        {
            if (sourceType != ConfigurationSourceType.External && sourceType != ConfigurationSourceType.Cloud)
            {
                throw new NotSupportedException($"{nameof(InitFromFileSystem)} does not support source type of {sourceType}");
            }

            var pathToConfigurations = ResolveFamilyPath(path, familyName);

            Logger.Info("Initializing {DeviceFamily} family configurations from File system as {SourceType} configurations from path: `{PathToConfigurations}`", deviceFamily, sourceType, pathToConfigurations);

            return LoadDocuments(deviceFamily, familyName, sourceType, pathToConfigurations) ? pathToConfigurations : string.Empty;
        }

        /// <summary>
        /// The initializer exposes its read side by returning itself.
        /// </summary>
        public IMetadataDocumentsCollector GetCollector()
        {
            return this;
        }

        /// <summary>
        /// Builds one combined hardware list across all unfiltered families, ordered by each
        /// family's hardware order index. Families without a HardwareVersionTypes document are
        /// skipped entirely, including their technology priorities.
        /// </summary>
        public HardwareInfo GetHardwareInfo()
        {
            var hardwareInfo = new HardwareInfo();

            var types = new List<HardwareVersionType>();

            // Collects technology names case-insensitively, so "LTE" and "lte" produce a single
            // priority entry.
            var technologies = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

            var families = GetDeviceFamilies().OrderBy(DeviceFamilyRules.GetHardwareOrderIndex).ToArray();

            for (var i = 0; i < families.Length; i++)
            {
                var family = families[i];
                var hwVersionTypesForFamily = GetDocument<HardwareVersionTypes>(family);

                if (hwVersionTypesForFamily == null)
                {
                    continue;
                }

                var priorities = GetDocument<TechnologyPriorities>(family);

                if (priorities != null)
                {
                    technologies.AddIfNew(priorities.Technologies.Select(t => t.Technology));
                }

                // Only Tblock hardware is filtered by the current environment; other families pass
                // all of their version types through.
                var filteredForFamily = family != DeviceFamily.Tblock
                    ? hwVersionTypesForFamily.VersionTypes
                    : hwVersionTypesForFamily.VersionTypes.Where(hwType => FilterHardwareByEnvironment(hwType, _dralavoConfiguration.Environment));

                types.AddRange(
                    filteredForFamily.Select(
                        versionType =>
                        {
                            // GetDocument was called with deepClone left at true, so Family is set
                            // on the returned object rather than through the family's stored list.
                            versionType.Family = family;
                            return versionType;
                        }));
            }

            // Split runs after all families are gathered, so entries whose FmType lists several
            // values are expanded in the combined list.
            SplitFmTypes(types);

            hardwareInfo.HardwareVersionTypes = types;
            // Priorities carry only the technology name, in the order the set enumerates them.
            hardwareInfo.TechnologyPriorities = new List<TechnologyPriority>(technologies.Select(p => new TechnologyPriority { Technology = p }));

            return hardwareInfo;
        }

        /// <summary>
        /// Compares the enum values, so hardware tagged for the current environment or any later
        /// value is kept.
        /// </summary>
        private static bool FilterHardwareByEnvironment(HardwareVersionType hardware, DralavoEnvironment currentEnvironment)
        {
            return hardware.Environment >= currentEnvironment;
        }

        /// <summary>
        /// Matches on the exact runtime type, so a document of a derived type is not returned.
        /// Returns default when the family is not loaded or holds no such document, and otherwise
        /// returns the result of DeepCloneViaXml unless deepClone is false.
        /// </summary>
        public T GetDocument<T>(DeviceFamily deviceFamily, bool deepClone = true)
        {
            if (!_familyDocuments.ContainsKey(deviceFamily))
            {
                return default;
            }

            var result = (T)_familyDocuments[deviceFamily].FirstOrDefault(d => d.GetType() == typeof(T));

            if (result == null)
            {
                return default;
            }
            
            return deepClone ? result.DeepCloneViaXml() : result;
        }

        /// <summary>
        /// A family listed in FilteredFamilies is reported as NotDefined unless the
        /// DontFilterFamilies flag is set.
        /// </summary>
        public DeviceFamily GetDeviceFamily(string hardwareVersion)
        {
            var deviceFamily = GetDeviceFamilyWithoutFilter(hardwareVersion);
            if (!_dynamicFeaturesChecker.HasFeatureFlag(DynamicFeature.DontFilterFamilies) && _configurationOptions.FilteredFamilies.Contains(deviceFamily))
            {
                return DeviceFamily.NotDefined;
            }

            return deviceFamily;
        }

        /// <summary>
        /// Returns the first family, in dictionary order, whose hardware document has an entry
        /// whose Version or BaseOf equals the given version, ignoring case. It reads the stored
        /// document with OfType, so no clone is made and derived types also match.
        /// </summary>
        public DeviceFamily GetDeviceFamilyWithoutFilter(string hardwareVersion)
        {
            foreach (var (family, familyDocuments) in _familyDocuments)
            {
                var hwVersionsDocument = familyDocuments.OfType<HardwareVersionTypes>().FirstOrDefault();

                var doesFamilyContainHardware = hwVersionsDocument?.VersionTypes.Exists(hardwareVersionType => 
                    hardwareVersionType.Version.Equals(hardwareVersion, StringComparison.InvariantCultureIgnoreCase) || 
                    (hardwareVersionType.BaseOf?.Equals(hardwareVersion, StringComparison.InvariantCultureIgnoreCase) ?? false)) ?? false;

                if (doesFamilyContainHardware)
                {
                    return family;
                }
            }

            return DeviceFamily.NotDefined;
        }

        /// <summary>
        /// Checks the spec id across all families and ignores the UUID.
        /// </summary>
        public bool IsSpecAvailable(int specId)
        {
            return _specLocations.Keys.FirstOrDefault(spec => spec.Id == specId) != null;
        }

        /// <summary>
        /// Returns null, with a log entry, at the first failing step: unknown family, no caller
        /// keys, unknown spec id, caller lacks the spec's UUID, or no documents in the spec folder.
        /// The family is only checked for existence; the spec itself is found by id across all
        /// families.
        /// </summary>
        public SpecDocuments GetSpec(DeviceFamily deviceFamily, int specId, IEnumerable<Guid> availableSpecKeys)
        {
            if (!_familyDocuments.ContainsKey(deviceFamily))
            {
                Logger.Warn("Requested device family ({DeviceFamily}) does not exist", deviceFamily);
                return null;
            }

            if (availableSpecKeys == null || !availableSpecKeys.Any())
            {
                Logger.Warn("User has no spec keys available");
                return null;
            }
            
            var specIdKey = _specLocations.Keys.FirstOrDefault(spec => spec.Id == specId);
            
            if (specIdKey == null)
            {
                Logger.Warn("Spec id {SpecId} is not available", specId);
                return null;
            }
            
            // FirstOrDefault on Guid yields Guid.Empty when no key matches, which is why the next
            // check tests for Empty.
            var key = availableSpecKeys.FirstOrDefault(specKey => specKey == specIdKey.Uuid);
            
            if (key == Guid.Empty)
            {
                Logger.Warn("User has no valid spec key for spec id {SpecId}", specId);
                return null;
            }

            // Spec documents are never narrowed by environment, even for Tblock.
            const bool filterSoftware = false;

            if (!_specLocations.TryGetValue(specIdKey, out var specPath))
            {
                Logger.Error("Cannot find spec folder location for spec id {SpecId}", specId);
                return null;
            }
            
            // Spec documents are read from disk on every call, not taken from the family cache.
            var specDocuments = LoadDocumentsFromFile(specPath, filterSoftware);
            
            if (specDocuments == null || !specDocuments.Any())
            {
                Logger.Error("No documents found for spec id {SpecId}", specId);
                return null;
            }

            return new SpecDocuments{Documents = specDocuments};
        }

        /// <summary>
        /// Returns new Software objects that carry only Version and Title; an unknown hardware type
        /// gives an empty list.
        /// </summary>
        public List<Software> GetSoftwaresForHardware(Configurator.Shared.Hardware.HardwareVersionType deviceType)
        {
            var softwares = new List<Software>();

            var softwareForFamily = GetSofwaresByFamily(deviceType);

            if (softwareForFamily == null)
                return softwares;

            var filteredSoftwareForVersion = softwareForFamily.Softwares
                .Where(c => IsSoftwareValidForHardware(c, deviceType.Version));

            foreach (var filteredSoftware in filteredSoftwareForVersion)
            {
                softwares.Add(new Software
                {
                    Version = filteredSoftware.Version,
                    Title = filteredSoftware.Title
                });
            }
            
            return softwares;
        }

        /// <summary>
        /// Returns the stored Preset instances themselves, not clones, in the order they were
        /// loaded.
        /// </summary>
        public List<Preset> GetPresets(DeviceFamily deviceFamily)
        {
            if (!_familyDocuments.ContainsKey(deviceFamily))
            {
                return new List<Preset>();
            }

            return _familyDocuments[deviceFamily].Where(d => d.GetType() == typeof(Preset)).Select(d => (Preset)d).ToList();
        }

        /// <summary>
        /// Maps a version that some entry names as its BaseOf to that entry's Version. For example,
        /// with an entry Version "A2", BaseOf "A1", the input "A1" gives "A2"; any version with no
        /// such entry comes back unchanged.
        /// </summary>
        public string GetBaseOfVersion(DeviceFamily deviceFamily, string hardwareVersion)
        {
            var hwTypes = GetDocument<HardwareVersionTypes>(deviceFamily);

            if (hwTypes == null)
            {
                return hardwareVersion;
            }

            var baseOf = hwTypes.VersionTypes.FirstOrDefault(h => h.BaseOf?.Equals(hardwareVersion, StringComparison.InvariantCultureIgnoreCase) ?? false);

            if (baseOf == null)
            {
                return hardwareVersion;
            }

            return baseOf.Version;
        }

        /// <summary>
        /// Finds the entry by Version or BaseOf, ignoring case, and splits its comma-separated
        /// attributes. "a, b ,c" gives ["a","b","c"], while "a,,b" keeps an empty middle item; a
        /// missing entry or empty text gives an empty list.
        /// </summary>
        public List<string> GetHardwareAttributes(DeviceFamily deviceFamily, string hardwareVersion)
        {
            var attributesString = GetDocument<HardwareVersionTypes>(deviceFamily)
                ?.VersionTypes?.FirstOrDefault(v => v.Version.Equals(hardwareVersion, StringComparison.InvariantCultureIgnoreCase) ||
                (v.BaseOf?.Equals(hardwareVersion, StringComparison.InvariantCultureIgnoreCase) ?? false))
                ?.Attributes;

            attributesString ??= string.Empty;

            if (string.IsNullOrEmpty(attributesString))
            {
                return new List<string>();
            }

            return attributesString.Split(',').Select(a => a.Trim()).ToList();
        }

        /// <summary>
        /// Families without a ValidationsModel document are left out of the result rather than
        /// mapped to null.
        /// </summary>
        public IDictionary<DeviceFamily, ValidationsModel> GetAllValidationModels()
        {
            var validationModels = new Dictionary<DeviceFamily, ValidationsModel>();

            foreach (var deviceFamily in _familyDocuments.Keys)
            {
                var result = GetDocument<ValidationsModel>(deviceFamily);

                if (result != null)
                {
                    validationModels.Add(deviceFamily, result);
                }
            }

            return validationModels;
        }

        /// <summary>
        /// Lists only loaded families. The result is lazy, so the filter is applied whenever the
        /// caller enumerates it.
        /// </summary>
        public IEnumerable<DeviceFamily> GetAvailableConfigurationDeviceFamilies()
        {
            var availableFamilies = _familyDocuments.Keys.AsEnumerable();
            if (!_dynamicFeaturesChecker.HasFeatureFlag(DynamicFeature.DontFilterFamilies))
            {
                availableFamilies = availableFamilies.Except(_configurationOptions.FilteredFamilies);
            }

            return availableFamilies;
        }

        /// <summary>
        /// Starts from every DeviceFamily enum value, not only loaded ones; GetHardwareInfo then
        /// skips those without documents.
        /// </summary>
        private IEnumerable<DeviceFamily> GetDeviceFamilies(bool applyFilter = true)
        {
            var deviceFamilies = Enum.GetValues(typeof(DeviceFamily)).OfType<DeviceFamily>();
            if (applyFilter && !_dynamicFeaturesChecker.HasFeatureFlag(DynamicFeature.DontFilterFamilies))
            {
                deviceFamilies = deviceFamilies.Except(_configurationOptions.FilteredFamilies);
            }

            return deviceFamilies;
        }

        /// <summary>
        /// Software with any Remove, Add or Modify items counts as valid for every hardware;
        /// otherwise the component filter decides by the software's hardware list.
        /// </summary>
        private bool IsSoftwareValidForHardware(Software software, string deviceName)
        {
            if (software.Remove?.Items?.Count > 0 ||
                software.Add?.Items?.Count > 0 ||
                software.Modify?.Items?.Count > 0)
            {
                return true;
            }

            if (_componentFilter.HardwareExistsInHardwareVersions(software.Hardwares, deviceName))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Unlike GetDeviceFamilyWithoutFilter, this match is case-sensitive and ignores BaseOf.
        /// The software document comes from the first family whose hardware list contains the exact
        /// version.
        /// </summary>
        private BaseExtensions GetSofwaresByFamily(Configurator.Shared.Hardware.HardwareVersionType deviceType)
        {
            if (deviceType == null)
            {
                return null;
            }

            var categoryHardwares = _familyDocuments
                .Select(family => new 
                {
                    family
                    , hardwares = GetDocument<HardwareVersionTypes>(family.Key)
                })
                .Select(t => (t.family, t.hardwares));

            foreach (var (family, hardwares) in categoryHardwares)
            {
                if (hardwares != null && hardwares.VersionTypes.Any(h => h.Version.Equals(deviceType.Version, StringComparison.InvariantCulture)))
                {
                    return GetDocument<BaseExtensions>(family.Key);
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the whole tree below path recursively; a missing directory gives an empty list.
        /// </summary>
        private List<object> LoadDocumentsFromFile(string path, bool filterSoftware)
        {
            var documents = new List<object>();
            
            AddDocumentsFromDirectory(documents, path, false, filterSoftware);

            return documents;
        }

        /// <summary>
        /// Supports two layouts: a root that is itself one family's folder, marked by a hardware
        /// file whose Family matches, and a root holding one subfolder per family. A
        /// NotSupportedException from the loader or serializer yields an empty path, which later
        /// loads nothing because that directory does not exist.
        /// </summary>
        private string ResolveFamilyPath(string path, string familyName)
        {
            var defaultPath = Path.Combine(path, familyName);
            try
            {
                var hardwareVersionTypeFile = _filesLoader.FindXmlFileInDirectory<HardwareVersionTypes>(path);

                if (hardwareVersionTypeFile == null)
                {
                    Logger.Info("Root directory do not contain Hardware.xml file");
                    Logger.Info("Returning default path " + defaultPath);

                    return defaultPath;
                }

                var type = _serializer.DeserializeFromFile<HardwareVersionTypes>(hardwareVersionTypeFile);

                // A failed read, a hardware file without a Family, or an empty requested name all
                // fall back to the per-family subfolder.
                if (type.IsFailure || string.IsNullOrEmpty(type.Value?.Family ?? string.Empty) || string.IsNullOrEmpty(familyName))
                {
                    Logger.Info("Resolved family name is empty");
                    Logger.Info("Returning default path " + defaultPath);

                    return defaultPath;
                }

                if (type.Value.Family.Equals(familyName, StringComparison.InvariantCultureIgnoreCase))
                {
                    Logger.Info("Resolving one defined family from directory " + path + ". Resolved family: " + familyName);
                    Logger.Info("Returning path " + path);

                    return path;
                }

                Logger.Info($"Resolved one defined family from directory {path} do not match. Resolved family: {type.Value.Family}, searched family: {familyName}");
                Logger.Info("Returning default path " + defaultPath);
            }
            catch (NotSupportedException)
            {
                return string.Empty;
            }

            return defaultPath;
        }

        /// <summary>
        /// Depth first: a directory's own files are added before its subdirectories, which decides
        /// which document GetDocument finds first for a type. Files with no known type or that fail
        /// to deserialize are skipped without a log entry here.
        /// </summary>
        private void AddDocumentsFromDirectory(List<object> documents, string directory, bool isSubfolder, bool filterSoftware)
        {
            if (!Directory.Exists(directory))
            {
                return;
            }

            var filteredFiles = _filesLoader.FilterFilesFromDirectory(directory);
            
            foreach (var filePath in filteredFiles)
            {
                // isSubfolder is false only for the root call and is passed to the loader's type
                // lookup as includeDirectoryName.
                var result = DeserializeFile(filePath, isSubfolder);
                
                if (result.IsFailure)
                {
                    continue;
                }

                // Environment filtering applies only to BaseExtensions documents, and it narrows
                // them in place before they are stored.
                if (filterSoftware)
                {
                    if (result.Value is BaseExtensions baseExtensions)
                    {
                        FilterSoftware(baseExtensions, _dralavoConfiguration.Environment, filePath);
                    }
                }

                if (result.Value is Preset preset)
                {
                    // Named as the embedded presets are, from the path read as a resource name:
                    // "Presets.Basic.xml" and "Presets/Basic.xml" are both named "Basic.xml".
                    var resourceName = filePath.Replace(Path.DirectorySeparatorChar, '.');
                    preset.Name = resourceName[(resourceName.LastIndexOf("Presets.", StringComparison.Ordinal) + 8)..];
                }

                documents.Add(result.Value);
            }
            
            // The test is an ordinal, case-sensitive search over the full path string, so any
            // subdirectory whose path contains either word anywhere is skipped along with
            // everything below it.
            var directories = Directory.GetDirectories(directory).Where(path => !path.Contains("Specs") && !path.Contains("localization"));
            foreach (var dir in directories)
            {
                AddDocumentsFromDirectory(documents, dir, true, filterSoftware);
            }
        }

        /// <summary>
        /// Files the loader cannot map to a type come back as a failed Result, which callers treat
        /// like a deserialization failure.
        /// </summary>
        private Result<object> DeserializeFile(string filePath, bool includeDirectoryName)
        {
            var objectType = _filesLoader.GetObjectType(filePath, includeDirectoryName);
            
            if (objectType == null)
            {
                return Result.Fail<object>("No type defined for " + filePath);
            }

            return _serializer.DeserializeFromFile(objectType, filePath);
        }

        /// <summary>
        /// Mirrors AddDocumentsFromDirectory for embedded resources, which are listed flat under
        /// the family's prefix and have no subfolder recursion.
        /// </summary>
        private List<object> LoadDocumentsFromAssembly(string path, bool filterSoftware)
        {
            var documents = new List<object>();

            var files = _filesLoader.FilterFilesFromAssembly(AssemblyName, "Configurations." + path);

            foreach (var file in files)
            {
                var type = _filesLoader.GetObjectType(AssemblyName, file, path);
                
                if (type == null)
                {
                    continue;
                }

                var result = _serializer.DeserializeFromResource(type, AssemblyName, file);

                if (result.IsFailure)
                {
                    continue;
                }

                if (filterSoftware)
                {
                    if (result.Value is BaseExtensions baseExtensions)
                    { 
                        // The family path, not the resource name, is what the parse error logs
                        // name as the source.
                        FilterSoftware(baseExtensions, _dralavoConfiguration.Environment, path);
                    }
                }
                
                if (result.Value is Preset preset)
                {
                    // Preset names are cut at the first "Presets." in the resource name, so
                    // "...Presets.Basic.xml" becomes "Basic.xml".
                    preset.Name = file[(file.IndexOf("Presets.", StringComparison.Ordinal) + 8)..];
                    documents.Add(preset);
                }
                else
                {
                    documents.Add(result.Value);
                }
            }

            return documents;
        }

        /// <summary>
        /// Source types other than Embedded, External and Cloud give an empty list, which
        /// LoadDocuments reports as nothing found.
        /// </summary>
        private List<object> LoadFiles(ConfigurationSourceType sourceType, string familyName, string pathToConfigurations, bool filterSoftware)
        {
            return sourceType switch
            {
                ConfigurationSourceType.Embedded => LoadDocumentsFromAssembly(familyName, filterSoftware),
                ConfigurationSourceType.External or ConfigurationSourceType.Cloud => LoadDocumentsFromFile(pathToConfigurations, filterSoftware),
                _ => new List<object>()
            };
        }

        /// <summary>
        /// Software filtering by environment is enabled only for Tblock. When nothing is found, any
        /// documents already stored for the family are left in place.
        /// </summary>
        private bool LoadDocuments(DeviceFamily deviceFamily, string familyName, ConfigurationSourceType sourceType, string pathToConfigurations)
        {
            var documentCollection = LoadFiles(sourceType, familyName, pathToConfigurations, (deviceFamily == DeviceFamily.Tblock));

            if (!documentCollection.Any())
            {
                Logger.Info("Documents collector could not find any files for " + familyName + " device family");
                return false;
            }
            
            // Validation throws before storing, so an incomplete set never replaces a family's
            // documents.
            if (!ConfigurationDocumentValidator.ValidateConfiguration(deviceFamily, documentCollection))
            {
                throw new FormatException($"Configuration for {deviceFamily} family in `{pathToConfigurations ?? "Assembly"}` is missing required documents");
            }

            // Must be stored before the next two steps, since FindMinConfigurableFirmwareVersion
            // reads the family's BaseExtensions through GetDocument.
            _familyDocuments[deviceFamily] = documentCollection;
            
            ScanFamilySpecs(deviceFamily);

            FindMinConfigurableFirmwareVersion(deviceFamily);

            return true;
        }

        /// <summary>
        /// Each immediate subdirectory of the family's spec folder that holds a Spec2 file with a
        /// non-empty UUID is recorded; other folders are logged and skipped.
        /// </summary>
        private void ScanFamilySpecs(DeviceFamily family)
        {
            var path = _dynamicFeaturesChecker.GetSpecFolderPath(family); 

            if (!Directory.Exists(path))
            {
                return;
            }

            Logger.Info("Searching for {DeviceFamily} family specs in {PathToSpecFolder}", family, path);

            var directories = Directory.GetDirectories(path);

            Logger.Info("Found {SpecCount} specs", directories.Length);
            Logger.Debug("Spec list: {SpecList}: ", directories);

            foreach (var dir in directories)
            {
                var filePath = _filesLoader.FindXmlFileInDirectory<Spec2>(dir);

                if (filePath == null)
                {
                    Logger.Debug("Could not find spec file in {PathToSpecFolder}", dir);
                    continue;
                }

                var fileResult = DeserializeFile(filePath, false);

                if (fileResult.IsFailure || fileResult.Value is not Spec2 spec)
                {
                    Logger.Warn("Could not retrieve spec file from {PathToSpecFile}", filePath);
                    continue;
                }

                if (spec.UUID == Guid.Empty)
                {
                    Logger.Debug("Spec does not have a valid UUID, path: {PathToSpecFolder}", path);
                    continue;
                }
                
                _specLocations.Add(new SpecId(spec.Id, spec.UUID), dir);
            }
        }

        /// <summary>
        /// Replaces each entry whose FmType lists several values with one entry per value. For
        /// example, Version "V1" with FmType "FM1, FM2 LTE" gives "FM1 LTE" and "FM2 LTE". Only
        /// Version, FmType, Attributes, Legacy, Technology and Family are copied to the new
        /// entries, and these are appended at the end of the list.
        /// </summary>
        private static void SplitFmTypes(List<HardwareVersionType> types)
        {
            // The matches are collected into a separate list first, so removing from types inside
            // the loop does not disturb the iteration.
            var fmTypes = types.FindAll(h => h.FmType.Split(',').Length > 1); 

            foreach (var type in fmTypes)
            {
                // Removal is by Version alone, so every entry with that version is dropped,
                // including those from other families.
                types.RemoveAll(t => t.Version.Equals(type.Version, StringComparison.InvariantCulture));
                
                var splitType = type.FmType.Split(',');
                var technology = ParseTechnology(splitType);
                
                foreach (var fm in splitType)
                {
                    types.Add(new HardwareVersionType {Version = type.Version, 
                        FmType = AddTechnologyToType(fm.Trim(), technology),
                        Attributes = type.Attributes, 
                        Legacy = type.Legacy,
                        Technology = type.Technology,
                        Family = type.Family});
                }
            }
        }

        /// <summary>
        /// The technology is appended only if the FM value does not already contain it, compared
        /// ignoring case. "FM1" with "LTE" gives "FM1 LTE", while "FM2 LTE" stays unchanged.
        /// </summary>
        private static string AddTechnologyToType(string fmType, string technology)
        {
            if (string.IsNullOrWhiteSpace(technology))
            {
                return fmType;
            }
            
            if (fmType.Contains(technology, StringComparison.InvariantCultureIgnoreCase))
            {
                return fmType;
            }

            return (fmType + " " + technology).Trim();
        }

        /// <summary>
        /// Takes the first value that contains an inner space and returns everything after that
        /// first space, so " FM2 LTE" gives "LTE" and "FM2 LTE X" gives "LTE X". Returns an empty
        /// string when no value has a space.
        /// </summary>
        private static string ParseTechnology(string[] fmTypes)
        {
            var fmWithTechnology = Array.Find(fmTypes, t => t.Trim().Contains(' '));
            if (fmWithTechnology == null)
            {
                return "";
            }

            fmWithTechnology = fmWithTechnology.Trim();
            // For "FM2 LTE", the space is at index 3, so the start is 4 and the count is 7 - 4 =
            // 3.
            var technologyStartIndex = fmWithTechnology.IndexOf(' ') + 1;
            var count = fmWithTechnology.Length - technologyStartIndex;
            return fmWithTechnology.Substring(technologyStartIndex, count).Trim();
        }

        /// <summary>
        /// Reads the stored document without cloning, since it only reads it. With Eol flags [true,
        /// true, false, false], eolIndex is 1 and the third software is used; with no Eol entries,
        /// eolIndex is -1 and the first software is kept.
        /// </summary>
        private void FindMinConfigurableFirmwareVersion(DeviceFamily deviceFamily)
        {
            var exp = GetDocument<BaseExtensions>(deviceFamily, false);

            var basicSoftware = exp.Softwares.First();
            var eolIndex = exp.Softwares.FindLastIndex(software => software.Eol);

            if (eolIndex == exp.Softwares.Count - 1)
            {
                // Every software up to the last is end-of-life, so none is configurable.
                return;
            }

            if (eolIndex > -1)
            {
                // The first software after the last end-of-life entry is the oldest one still
                // configurable.
                basicSoftware = exp.Softwares[eolIndex + 1];
            }

            // When the title holds no version this is null, and null is still passed to
            // ConfigurationsInfo.
            var versionString = GetVersionStringFromSoftwareTitle(basicSoftware);
            _configurationsInfo.SetMinConfigurableFirmwareVersion(deviceFamily, versionString);
        }

        private static string GetVersionStringFromSoftwareTitle(Software software)
        {
            var versionMatch = Configurator.Shared.GeneratedRegexes.GeneratedRegexes.VersionRegex.Match(software.Title);

            if (!versionMatch.Success)
            {
                return null;
            }

            // Group 0 is the whole regex match, not a capture group.
            return versionMatch.Groups[0].Value;
        }
        
        /// <summary>
        /// Keeps only software whose version is strictly below the SoftwareVersionLessThan limit
        /// set for the current environment. Without environment data, without an entry for the
        /// current environment, or with an unparsable limit, the list is left untouched.
        /// </summary>
        private static void FilterSoftware(BaseExtensions baseExtensions, DralavoEnvironment currentEnvironment, string filePath)
        {
            if (baseExtensions.Environments?.Environments == null)
            {
                return;
            }
            
            var softwareEnvironment = baseExtensions.Environments.Environments.FirstOrDefault(env => env.Environment == currentEnvironment);

            if (softwareEnvironment == null)
            {
                return;
            }
            
            // Version.TryParse needs at least major and minor, so a limit of "2" fails here, while
            // "2.0" parses.
            if (!Version.TryParse(softwareEnvironment.SoftwareVersionLessThan, out var supportedVersionLimit))
            {
                Logger.Error($"Cannot parse version ({softwareEnvironment.SoftwareVersionLessThan}) for {softwareEnvironment.Environment} environment in file {filePath}");
                return;
            }

            // With a limit of "2.0", the versions "1.9", "2.0" and "abc" leave only "1.9"; an
            // unparsable version is dropped with a warning.
            baseExtensions.Softwares = baseExtensions.Softwares.Where(
                    software => {
                        if (!Version.TryParse(software.Version, out var softwareVersion))
                        {
                            Logger.Warn($"Cannot parse software version ({software.Version}) for software {software.Version}, will not include this software in configuration");
                            return false;
                        }

                        return softwareVersion < supportedVersionLimit;
                    })
                .ToList();
        }
    }
}
