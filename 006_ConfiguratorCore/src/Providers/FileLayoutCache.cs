/*
 * Persists layouts as one file each in a version-specific folder under the user's application-data
 * directory, keyed by ConfigurationOptions. The constructor works out the folder paths, then
 * either deletes the whole cache root when caching is disabled, or makes sure the current folder
 * exists and indexes every file in it by reading its first line. Each file holds two lines: the
 * JSON key, then the JSON layout. An AsyncReaderWriterLock guards the index and files inside the
 * process, and a DirectoryLock is taken on the folder around changes to it; adding beyond the
 * limit first deletes entries taken from the front of the index's enumeration.
 */
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json;
using Configurator.Core.Models;
using Configurator.Core.Options;
using Configurator.Shared.Configuration.ConfigurationInfo;
using Configurator.Shared.Extensions;
using Configurator.Shared.Helpers;
using Configurator.Shared.Models.LayoutModel;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using NLog;

namespace Configurator.Core.Providers
{
    public class FileLayoutCache : ILayoutCache
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Every version folder sits under this one root, so deleting the root removes other
        /// versions' caches too.
        /// </summary>
        private const string MainCacheDirectoryName = "layout-cache";

        private readonly string _pathToCurrentCacheDirectory;
        /// <summary>
        /// Unbounded unless MaxFileCacheItemCount is positive.
        /// </summary>
        private readonly int _maxLayoutCount = int.MaxValue;

        /// <summary>
        /// Maps each key to its cache-file path; filled from disk at start and changed on add and
        /// eviction, so lookups never scan the folder.
        /// </summary>
        private readonly ConcurrentDictionary<ConfigurationOptions, string> _availableLayouts = new();
        private readonly AsyncReaderWriterLock _cacheFileLock = new();

        public FileLayoutCache(
            IConfiguration configuration,
            IOptions<CacheOptions> cacheOptions,
            ConfigurationsInfo configurationsInfo)
        {
            var settings = cacheOptions.Value;
            if (settings.MaxFileCacheItemCount > 0)
            {
                _maxLayoutCount = settings.MaxFileCacheItemCount;
            }

            var (mainCachePath, currentCachePath) = GetCacheDirectoryPaths(configuration, configurationsInfo);
            _pathToCurrentCacheDirectory = currentCachePath;

            // InitializeCache reads _pathToCurrentCacheDirectory, so the field must be assigned
            // before this call.
            InitializeCache(settings, mainCachePath);
        }

        public async Task<Layout?> TryGetLayoutAsync(ConfigurationOptions key)
        {
            try
            {
                // The reader lock lets lookups run together while blocking AddLayoutAsync and
                // LoadCache, which hold the writer lock while changing the index or files.
                await _cacheFileLock.AcquireReaderLockAsync();

                if (_availableLayouts.TryGetValue(key, out var pathToFile))
                {
                    // Only the path is indexed; each hit reads and deserializes the file again and
                    // yields null if the layout line is blank.
                    return await GetLayoutAsync(pathToFile);
                }
            }
            finally
            {
                _cacheFileLock.ReleaseReaderLock();
            }

            return null;
        }

        public async Task<bool> AddLayoutAsync(ConfigurationOptions key, Layout layout)
        {
            // Lock-free early exit for a key that is already cached; the check is repeated under
            // the locks because another add may have finished in between.
            if (_availableLayouts.ContainsKey(key))
            {
                return false;
            }

            await _cacheFileLock.AcquireWriterLockAsync();

            IDisposable? cacheDirLock = null;
            try
            {
                cacheDirLock = await DirectoryLock.CreateOrWaitAsync(_pathToCurrentCacheDirectory);
                if (_availableLayouts.ContainsKey(key))
                {
                    return false;
                }

                if (_availableLayouts.Count >= _maxLayoutCount)
                {
                    // Example: limit 10 with 10 entries gives 10 - 10 + 1 = 1 removal, leaving
                    // room for the new entry.
                    var countToRemove = _availableLayouts.Count - _maxLayoutCount + 1;
                    RemoveTopLayouts(countToRemove);
                }

                // The name joins ConfigurationVersion, HardwareVersion and SpecId with underscores
                // and drops characters not allowed in file names.
                var filename = FileSystemHelpers.StripInvalidFileNameChars($"{key.ConfigurationVersion}_{key.HardwareVersion}_{key.SpecId}");
                var cacheFilePath = Path.Combine(_pathToCurrentCacheDirectory, filename);
                Logger.Debug($"Adding cache for {key} to file at {cacheFilePath}");

                await using var fileStream = File.Create(cacheFilePath);
                await using var cacheWriter = new StreamWriter(fileStream);

                // Key first, layout second: GetCacheKey, GetLayoutAsync and GetCacheKeyValuePair
                // all read this fixed order.
                await cacheWriter.WriteLineAsync(JsonSerializer.Serialize(key));
                await cacheWriter.WriteLineAsync(JsonSerializer.Serialize(layout));

                // The writer and file are disposed at the end of this block, before finally
                // releases the writer lock, so readers that find the new key see a complete file.
                _availableLayouts.TryAdd(key, cacheFilePath);
            }
            finally
            {
                _cacheFileLock.ReleaseWriterLock();
                cacheDirLock?.Dispose();
            }

            return true;
        }

        /// <summary>
        /// Reads up to layoutCountToReturn entries straight from their files, lazily as the caller
        /// enumerates, without taking either lock; it stops at the first file whose key or layout
        /// line is blank.
        /// </summary>
        public IEnumerable<KeyValuePair<ConfigurationOptions, Layout>> GetLayoutCacheItems(int layoutCountToReturn)
        {
            // Example: asking for 50 with 3 indexed entries reads 3; the index filter below keeps
            // the first N paths the dictionary enumerates.
            var actualCountToReturn = Math.Min(layoutCountToReturn, _availableLayouts.Count);

            var values = _availableLayouts.Values
                .Where((_, index) => index < actualCountToReturn);

            foreach (var pathToCacheFile in values)
            {
                var kvPair = GetCacheKeyValuePair(pathToCacheFile);
                if (kvPair is null)
                {
                    break;
                }

                yield return (KeyValuePair<ConfigurationOptions, Layout>) kvPair;
            }
        }

        /// <summary>
        /// Example: ApplicationDirectory "App" gives AppData/App/layout-cache as the root and a
        /// subfolder of it, named by GetCacheDirectoryName, as the current folder.
        /// </summary>
        private static (string MainCacheDirectoryPath, string CurrentCacheDirectoryPath) GetCacheDirectoryPaths(IConfiguration configuration, ConfigurationsInfo configurationsInfo)
        {
            var cacheDirName = GetCacheDirectoryName(configuration, configurationsInfo);

            var appDir = configuration.GetSection("ApplicationDirectory").Value!;
            var mainCachePath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                appDir,
                MainCacheDirectoryName);

            var currentCachePath = Path.Combine(
                mainCachePath,
                cacheDirName);


            return (mainCachePath, currentCachePath);
        }

        /// <summary>
        /// The name is the executing assembly's version, then "_" and QaBuildVersion when set, then
        /// "_" and the latest cloud publish time as yyyyMMddHHmmss when any source is cloud; a new
        /// build or publish thus points at a fresh, empty folder.
        /// </summary>
        private static string GetCacheDirectoryName(IConfiguration configuration, ConfigurationsInfo configurationsInfo)
        {
            var appVersion = (Assembly.GetExecutingAssembly().GetName().Version ?? new Version()).ToString();
            var qaVersion = configuration.GetSection("QaBuildVersion")!.Value!;
            if (!string.IsNullOrWhiteSpace(qaVersion))
            {
                appVersion += $"_{qaVersion}";
            }

            if (configurationsInfo.AnyConfigurationSourcesAs(ConfigurationSourceType.Cloud))
            {
                var lastPublishTime = configurationsInfo.GetLatestCloudPublishTime();
                appVersion += $"_{lastPublishTime:yyyyMMddHHmmss}";
            }

            return appVersion;
        }



        /// <summary>
        /// Any failure, such as a missing folder or a file in use, is swallowed so construction
        /// carries on.
        /// </summary>
        private static void DeleteCache(string cachePath)
        {
            try
            {
                Directory.Delete(cachePath, true);
            }
            catch
            {
                // Do nothing
            }
        }

        private static void DeleteCacheFile(string pathToCacheFile)
        {
            Logger.Debug("Removing cache file at " + pathToCacheFile);
            File.Delete(pathToCacheFile);
        }

        /// <summary>
        /// Reads only the first line; null marks a file without a key, which LoadCache deletes,
        /// while malformed JSON throws and LoadCache logs it and leaves that file out of the index.
        /// </summary>
        private static ConfigurationOptions? GetCacheKey(string pathToCacheFile)
        {
            using var cacheReader = new StreamReader(pathToCacheFile);

            var serializedKey = cacheReader.ReadLine();
            if (string.IsNullOrWhiteSpace(serializedKey))
            {
                Logger.Debug("Cache file at " + pathToCacheFile + " did not contain a key");
                return null;
            }

            return JsonSerializer.Deserialize<ConfigurationOptions>(serializedKey);
        }

        private static async Task<Layout?> GetLayoutAsync(string pathToCacheFile)
        {
            using var cacheReader = new StreamReader(pathToCacheFile);

            // Skips the key line so the second line is the layout.
            await cacheReader.ReadLineAsync();
            var serializedLayout = await cacheReader.ReadLineAsync();

            if (string.IsNullOrWhiteSpace(serializedLayout))
            {
                Logger.Debug("Cache file at " + pathToCacheFile + " did not contain a layout");
                return null;
            }

            return JsonSerializer.Deserialize<Layout>(serializedLayout);
        }

        private static KeyValuePair<ConfigurationOptions, Layout>? GetCacheKeyValuePair(string pathToCacheFile)
        {
            using var cacheReader = new StreamReader(pathToCacheFile);

            var serializedKey = cacheReader.ReadLine();
            var serializedLayout = cacheReader.ReadLine();

            if (string.IsNullOrWhiteSpace(serializedKey) || string.IsNullOrWhiteSpace(serializedLayout))
            {
                Logger.Debug("Cache file at " + pathToCacheFile + " is corrupted");
                return null;
            }

            var key = JsonSerializer.Deserialize<ConfigurationOptions>(serializedKey);
            var layout = JsonSerializer.Deserialize<Layout>(serializedLayout);
            return new KeyValuePair<ConfigurationOptions, Layout>(key!, layout!);
        }

        /// <summary>
        /// Called only from AddLayoutAsync under the writer lock; removes the first countToRemove
        /// keys the dictionary enumerates and deletes their files.
        /// </summary>
        private void RemoveTopLayouts(int countToRemove)
        {
            var layoutsToRemove = _availableLayouts.Keys
                .Where((_, index) => index < countToRemove);

            Logger.Debug($"Removing {countToRemove} items from file cache");
            foreach (var key in layoutsToRemove)
            {
                if (_availableLayouts.TryRemove(key, out var filepath))
                {
                    Logger.Debug($"Removing {key}...");
                    DeleteCacheFile(filepath);
                }
            }
        }

        private void InitializeCache(CacheOptions cacheOptions, string mainCachePath)
        {
            // When disabled, the root folder is locked and deleted with every version's cache in
            // it; when enabled, stale version folders are cleared only if the current folder is
            // missing.
            if (cacheOptions.EnableCache)
            {
                EnsureCacheDirectoryExists(mainCachePath);
                LoadCache(_pathToCurrentCacheDirectory);
            }
            else
            {
                Logger.Info("Layout caching is disabled, cleaning up cache folder at " + mainCachePath);
                // The constructor is synchronous, so it blocks on the asynchronous lock here.
                using var cacheDirLock = DirectoryLock.CreateOrWaitAsync(mainCachePath, new DirectoryLockOptions(true, false))
                    .GetAwaiter()
                    .GetResult();

                DeleteCache(mainCachePath);
            }
        }

        /// <summary>
        /// A missing current folder means a new version or publish, so the whole root is deleted
        /// first to remove other versions' folders, then the current one is created.
        /// </summary>
        private void EnsureCacheDirectoryExists(string mainCachePath)
        {
            if (Directory.Exists(_pathToCurrentCacheDirectory))
            {
                return;
            }

            Logger.Info("Layout cache was not found at " + _pathToCurrentCacheDirectory);
            using var cacheDirLock =
                DirectoryLock.CreateOrWaitAsync(mainCachePath, new DirectoryLockOptions(true, false))
                    .GetAwaiter()
                    .GetResult();

            Logger.Info("Creating layout cache folder at " + _pathToCurrentCacheDirectory);

            DeleteCache(mainCachePath);
            Directory.CreateDirectory(_pathToCurrentCacheDirectory);
        }

        private void LoadCache(string cacheDirectoryPath)
        {
            // Holds the writer lock and the folder lock so no add can run while the index is being
            // filled.
            _cacheFileLock.AcquireWriterLock();
            using var cacheDirLock = DirectoryLock.CreateOrWaitAsync(cacheDirectoryPath).GetAwaiter().GetResult();

            try
            {
                Logger.Info("Loading layout cache from " + cacheDirectoryPath);

                // Files ending in directory.lock are skipped because they are not cache entries.
                var cacheFilePaths = Directory.EnumerateFiles(cacheDirectoryPath)
                    .Where(path => !path.EndsWith("directory.lock"));

                foreach (var path in cacheFilePaths)
                {
                    // The per-file try lets one unreadable file be logged without stopping the
                    // rest from loading.
                    try
                    {
                        var cacheFileKey = GetCacheKey(path);
                        if (cacheFileKey is null)
                        {
                            DeleteCacheFile(path);
                            continue;
                        }

                        // If two files decode to the same key, TryAdd keeps the first path found.
                        _availableLayouts.TryAdd(cacheFileKey, path);
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e, "An error occurred while loading cache from " + cacheDirectoryPath);
                    }
                }

                Logger.Info("Found cached layouts for [" + string.Join(", ", _availableLayouts.Keys) + "]");
            }
            finally
            {
                _cacheFileLock.ReleaseWriterLock();
            }
        }
    }
}
