using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Configurator.LayoutModels.DeviceGuide;
using Configurator.LayoutModels.Extensions;
using Configurator.LayoutModels.Localization;
using Configurator.LayoutModels.Search;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Models;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Models.Search;
using Configurator.Shared.Models.Settings;
using Localization.Models;

namespace Configurator.Data
{
    /// <summary>
    /// The data stores seen as the database: each session's store holds its one configuration;
    /// configuration ids are unique across sessions, so records that carry no session id find
    /// their store through the configuration or session they name.
    /// </summary>
    public sealed partial class InMemoryDataStoreManager : IDataContext
    {
        /// <summary>
        /// Keyed by (hardware version, spec id, online) and shared by all sessions.
        /// </summary>
        private readonly ConcurrentDictionary<(string, int, bool), DeviceSettings> _deviceSettings = new();
        private List<LocalizationRoot> _localizations = new();
        private int _databaseSchemaVersion;
        /// <summary>
        /// One counter gives ids to both sessions and configurations, so configuration ids never
        /// repeat across sessions.
        /// </summary>
        private int _lastId;

        /// <summary>
        /// Stores kept under another schema version are dropped.
        /// </summary>
        public void CheckDatabase(int databaseSchemaVersion)
        {
            // The version starts at 0, so the first check with any other version clears the
            // stores.
            if (_databaseSchemaVersion != databaseSchemaVersion)
            {
                EnsureDeleted();
                _databaseSchemaVersion = databaseSchemaVersion;
            }
        }

        public void EnsureDeleted()
        {
            // Each session's store is removed and device settings are cleared; saved localizations
            // stay.
            foreach (var sessionId in _dataStoreSessions.Keys)
            {
                RemoveDataStore(sessionId);
            }
            _deviceSettings.Clear();
        }

        public int GetDatabaseSchemaVersion() => _databaseSchemaVersion;

        public string SettingsDirectory => _pathToSettingsDirectory;

        public DeviceSettings? GetDeviceSettings(string hwVersion, int specId, bool online) => _deviceSettings.GetValueOrDefault((hwVersion, specId, online));

        /// <summary>
        /// Matches the term, ignoring case, against the text of menu items, frames and the
        /// components in them: their caption in the session's language when localizations are
        /// saved, else their name.
        /// </summary>
        public Task<List<SearchResult>> FindComponentsWithLocalizationAsync(string searchTerm, Guid sessionId, int configurationId)
        {
            var language = _dataStoreSessions.GetValueOrDefault(sessionId)?.Language;
            var captions = _localizations.Where(l => string.Equals(l.Info?.ShortName, language, StringComparison.OrdinalIgnoreCase))
                .SelectMany(l => l.Components ?? new()).SelectMany(c => c.Translations ?? new())
                .Where(t => t.Id != null).DistinctBy(t => t.Id).ToDictionary(t => t.Id, t => t.Caption);
            var results = new List<SearchResult>();

            void AddIfFound(Localized element, SearchPath path, int parameterId = 0)
            {
                // An element with no key, or a key with no caption, is matched by its name.
                var text = element.LocalizationKey is { } key && captions.TryGetValue(key, out var caption) ? caption : element.Name;
                // An element with no text is never a match.
                if (text?.Contains(searchTerm, StringComparison.OrdinalIgnoreCase) == true)
                {
                    results.Add(new SearchResult { LocalizationKey = element.LocalizationKey, Name = element.Name, ParameterId = parameterId, SearchPath = path });
                }
            }

            PathItem PathTo(Localized element, int index) => new() { LocalizationKey = element.LocalizationKey, Name = element.Name, Index = index };

            foreach (var menuItem in GetConfiguration(sessionId, configurationId)?.Layout?.MenuItems ?? new())
            {
                AddIfFound(menuItem, new SearchPath { MenuItem = PathTo(menuItem, menuItem.Index) });
                foreach (var frame in menuItem.Frames)
                {
                    var framePath = new SearchPath { MenuItem = PathTo(menuItem, menuItem.Index), Frame = PathTo(frame, frame.Index) };
                    AddIfFound(frame, framePath);
                    // The component index is its position in FindAllComponents for this frame, not
                    // a stored index.
                    foreach (var (component, index) in frame.FindAllComponents().Select((c, i) => (c, i)))
                    {
                        // Menu items and frames get parameter id 0.
                        AddIfFound(component, new SearchPath { MenuItem = framePath.MenuItem, Frame = framePath.Frame, ComponentIndex = index }, component.ParameterId);
                    }
                }
            }
            return Task.FromResult(results);
        }

        /// <summary>
        /// Everything is held in memory, so parameter entities are always there.
        /// </summary>
        public Task<DeviceConfiguration?> GetDeviceConfigurationAsync(Guid sessionId, int configurationId, bool includeParameterEntities = true) =>
            Task.FromResult(GetConfiguration(sessionId, configurationId));

        public Task<DeviceGuide?> GetDeviceDeviceGuide(Guid sessionId, int configurationId) =>
            Task.FromResult(GetConfiguration(sessionId, configurationId) is null ? null : _dataStoreSessions[sessionId].DeviceGuide);

        public Task<MenuItem?> GetMenuItemAsync(Guid sessionId, int configurationId, int menuId, int frameIndex) =>
            Task.FromResult(FindMenuItem(sessionId, configurationId, menuId));

        public Task<Frame?> GetFrameItemAsync(Guid sessionId, int configurationId, int menuId, int frameIndex) =>
            Task.FromResult(FindMenuItem(sessionId, configurationId, menuId)?.Frames.FirstOrDefault(f => f.Index == frameIndex));

        public Task<ParameterContext?> GetParameterContextAsync(Guid sessionId, int configurationId, int parameterId) =>
            Task.FromResult(GetConfiguration(sessionId, configurationId)?.Properties?.GetValueOrDefault(parameterId));

        public Task<Dictionary<int, ParameterContext>?> GetParameterContextWithDependenciesAsync(Guid sessionId, int configurationId, int parameterId) =>
            GetParameterContextsWithDependenciesAsync(sessionId, configurationId, new[] { parameterId });

        /// <summary>
        /// Follows DependentIds from each requested parameter to every context it reaches.
        /// </summary>
        public Task<Dictionary<int, ParameterContext>?> GetParameterContextsWithDependenciesAsync(Guid sessionId, int configurationId, IEnumerable<int> parameterIds)
        {
            var properties = GetConfiguration(sessionId, configurationId)?.Properties;
            if (properties is null)
            {
                return Task.FromResult<Dictionary<int, ParameterContext>?>(null);
            }
            var found = new Dictionary<int, ParameterContext>();
            // Breadth-first walk. The found check stops cycles: if 1 depends on 2 and 3, and 2 on
            // 1, the result is {1, 2, 3} and 1 is not taken twice. An id with no context is
            // skipped along with anything past it.
            var pending = new Queue<int>(parameterIds);
            while (pending.TryDequeue(out var id))
            {
                if (!found.ContainsKey(id) && properties.TryGetValue(id, out var context))
                {
                    found[id] = context;
                    foreach (var dependency in context.DependencyProperties?.DependentIds ?? new())
                    {
                        pending.Enqueue(dependency);
                    }
                }
            }
            return Task.FromResult<Dictionary<int, ParameterContext>?>(found);
        }

        public Task<Dictionary<int, ParameterContext>?> GetParameterContextsAsync(Guid sessionId, int configurationId) =>
            Task.FromResult(GetConfiguration(sessionId, configurationId)?.Properties);

        public void SaveLocalizations(List<LocalizationRoot> localizations) => _localizations = localizations;

        public Task<Session?> GetSessionDataAsync(Guid guid) => Task.FromResult(_dataStoreSessions.GetValueOrDefault(guid)?.Session);

        public Task InsertSessionDataAsync(Session sessionData)
        {
            // Drawn from the same counter as configuration ids.
            sessionData.Id = Interlocked.Increment(ref _lastId);
            return UpdateSessionAsync(sessionData);
        }

        public Task UpdateSessionAsync(Session session)
        {
            GetOrCreateDataStore(session.Guid).Session = session;
            return Task.CompletedTask;
        }

        public Task DeleteSessionAsync(Session session)
        {
            RemoveDataStore(session.Guid);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Contexts carry no configuration id: they go to the configuration that holds one of
        /// them already.
        /// </summary>
        public Task SetParameterContextsAsync(IEnumerable<ParameterContext> parameterContexts)
        {
            var contexts = parameterContexts.ToList();
            // The first configuration holding any of these contexts takes all of them. With no
            // such configuration, or an empty list, nothing is written.
            var properties = Configurations.Select(c => c.Properties).FirstOrDefault(p => p != null && contexts.Any(p.ContainsValue));
            foreach (var context in properties is null ? new() : contexts)
            {
                // Keyed by the context's own ParameterId, replacing any context already under it.
                properties![context.ParameterProperties.ParameterId] = context;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Gives the configuration the next id and makes it, with its device guide, the one its
        /// session holds.
        /// </summary>
        public Task InsertDeviceConfigurationAsync(DeviceConfiguration deviceConfiguration)
        {
            var store = GetOrCreateDataStore(deviceConfiguration.SessionGuid);
            deviceConfiguration.Id = Interlocked.Increment(ref _lastId);
            // A store with no session leaves Session null and SessionId 0.
            deviceConfiguration.Session = store.Session!;
            deviceConfiguration.SessionId = store.Session?.Id ?? 0;
            // Replaces any earlier configuration of the session; a store holds only one.
            store.Configuration = deviceConfiguration;
            store.DeviceGuide = deviceConfiguration.DeviceGuide;
            if (store.DeviceGuide != null)
            {
                // The guide carries the configuration id, so UpdateDeviceGuideAsync can find its
                // store.
                store.DeviceGuide.DeviceConfigurationId = deviceConfiguration.Id;
            }
            return Task.CompletedTask;
        }

        public Task InsertDeviceSettingsAsync(DeviceSettings deviceSettings)
        {
            // An existing entry for the key is kept; UpdateDeviceSettingsAsync overwrites it.
            _deviceSettings.TryAdd((deviceSettings.HwVersion, deviceSettings.SpecId, deviceSettings.Online), deviceSettings);
            return Task.CompletedTask;
        }

        public Task UpdateDeviceSettingsAsync(DeviceSettings deviceSettings)
        {
            _deviceSettings[(deviceSettings.HwVersion, deviceSettings.SpecId, deviceSettings.Online)] = deviceSettings;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Saves the settings file of every session that holds these settings.
        /// </summary>
        public Task UpdateUserSettingsAsync(UserSettings userSettings)
        {
            // Matches by reference: only stores holding this very instance are saved.
            foreach (var store in _dataStoreSessions.Values.Where(s => ReferenceEquals(s.UserSettings, userSettings)))
            {
                store.Save();
            }
            return Task.CompletedTask;
        }

        public Task UpdateDeviceGuideAsync(DeviceGuide deviceGuide)
        {
            foreach (var store in _dataStoreSessions.Values.Where(s => s.Configuration?.Id == deviceGuide.DeviceConfigurationId))
            {
                // The store and its configuration are given the same guide instance.
                store.DeviceGuide = store.Configuration!.DeviceGuide = deviceGuide;
            }
            return Task.CompletedTask;
        }

        /// <summary>
        /// Counts the frame's io items and those whose priority is not 0 (None).
        /// </summary>
        public Task<IoItemStatus?> GetFrameIoItemStatusAsync(Guid sessionId, int configurationId, int menuItemIndex, int frameIndex)
        {
            var frame = FindMenuItem(sessionId, configurationId, menuItemIndex)?.Frames.FirstOrDefault(f => f.Index == frameIndex);
            var properties = GetConfiguration(sessionId, configurationId)?.Properties;
            var ioItems = frame?.FindAllIoItems().ToList();
            // Items without a priority count toward TotalCount but never toward EnabledCount.
            var priorityIds = ioItems?.Where(i => i.Priority != null).Select(i => i.Priority!.ParameterId).ToList();
            return Task.FromResult(ioItems is null ? null : new IoItemStatus
            {
                TotalCount = ioItems.Count,
                EnabledCount = priorityIds!.Count(id => properties?.GetValueOrDefault(id)?.ParameterProperties.ParameterValue is { } value && value != "0"),
                PriorityParameterIds = priorityIds
            });
        }

        public Task<Layout?> GetLayoutAsync(Guid sessionId, int configurationId) => Task.FromResult(GetConfiguration(sessionId, configurationId)?.Layout);

        public Task UpdateLayoutAsync(Guid sessionId, int configurationId, Layout layout)
        {
            if (GetConfiguration(sessionId, configurationId) is { } configuration)
            {
                configuration.Layout = layout;
            }
            return Task.CompletedTask;
        }

        public Task<Dictionary<int, ParameterContext>?> GetModifiedParametersAsync(Guid sessionId, int configurationId) =>
            Task.FromResult(GetConfiguration(sessionId, configurationId)?.Properties?.Where(p => p.Value.Modified).ToDictionary(p => p.Key, p => p.Value));

        private IEnumerable<DeviceConfiguration> Configurations => _dataStoreSessions.Values.Select(s => s.Configuration).OfType<DeviceConfiguration>();

        private DeviceConfiguration? GetConfiguration(Guid sessionId, int configurationId) =>
            _dataStoreSessions.GetValueOrDefault(sessionId)?.Configuration is { } configuration && configuration.Id == configurationId ? configuration : null;

        private MenuItem? FindMenuItem(Guid sessionId, int configurationId, int menuId) =>
            GetConfiguration(sessionId, configurationId)?.Layout?.MenuItems.FirstOrDefault(m => m.Index == menuId);
    }
}
