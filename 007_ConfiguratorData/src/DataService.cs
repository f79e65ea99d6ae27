using System;
using System.Threading;
using System.Threading.Tasks;
using Configurator.LayoutModels.DeviceGuide;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Models;
using Configurator.Shared.Models.Fota;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Models.Search;
using Configurator.Shared.Models.Settings;

namespace Configurator.Data
{
    /// <summary>
    /// The data of the session set through SetSessionId, read from and written to the data stores
    /// of the manager.
    /// </summary>
    public class DataService : IDataService
    {
        private readonly InMemoryDataStoreManager _context;
        /// <summary>
        /// Every call goes to this session; until SetSessionId it holds the empty Guid.
        /// </summary>
        private Guid _sessionId;

        public DataService(InMemoryDataStoreManager context)
        {
            _context = context;
        }

        /// <summary>
        /// Store goes through GetOrCreateDataStore, so the language and user settings calls can
        /// create the session's store as well.
        /// </summary>
        private InMemoryDataStore Store => _context.GetOrCreateDataStore(_sessionId);

        /// <summary>
        /// The settings directory stands for the database: resetting drops every session's data,
        /// through dropDatabase when one is given.
        /// </summary>
        public void EnsureDbExists(bool resetDb, int databaseSchemaVersion, Action<string, CancellationToken>? dropDatabase = null)
        {
            if (resetDb)
            {
                (dropDatabase ?? ((_, _) => _context.EnsureDeleted()))(_context.SettingsDirectory, CancellationToken.None);
            }
            // Runs after a reset too; a schema version different from the kept one drops the
            // stores again.
            _context.CheckDatabase(databaseSchemaVersion);
        }

        public Task SetCurrentLanguageAsync(string language)
        {
            Store.Language = language;
            return Task.CompletedTask;
        }

        public Task<string> GetCurrentLanguageAsync() => Task.FromResult(Store.Language!);

        public Task<MenuItem?> GetMenuItemAsync(int configurationId, int menuId, int frameIndex) => _context.GetMenuItemAsync(_sessionId, configurationId, menuId, frameIndex);

        public Task<Frame?> GetFrameItemAsync(int configurationId, int menuId, int frameIndex) => _context.GetFrameItemAsync(_sessionId, configurationId, menuId, frameIndex);

        public Task<DeviceConfiguration?> GetDeviceConfigurationAsync(int configurationId, bool includeParameterEntities = true) =>
            _context.GetDeviceConfigurationAsync(_sessionId, configurationId, includeParameterEntities);

        public async Task<int> InsertDeviceConfigurationAsync(DeviceConfiguration configuration)
        {
            // Stamped with the current session, so the configuration lands in this session's
            // store; its Id is set by the insert.
            configuration.SessionGuid = _sessionId;
            await _context.InsertDeviceConfigurationAsync(configuration);
            return configuration.Id;
        }

        public Task<Dictionary<int, ParameterContext>?> GetParameterContextsAsync(int configurationId) => _context.GetParameterContextsAsync(_sessionId, configurationId);

        public Task SetParameterContextsAsync(IEnumerable<ParameterContext> parameterContexts) => _context.SetParameterContextsAsync(parameterContexts);

        /// <summary>
        /// Only the values are used: each context is placed by its own ParameterId, not by its key
        /// here.
        /// </summary>
        public Task SetParameterContextsAsync(IDictionary<int, ParameterContext> parameterContexts) => _context.SetParameterContextsAsync(parameterContexts.Values);

        public Task<ParameterContext?> GetParameterContextAsync(int configurationId, int parameterId) => _context.GetParameterContextAsync(_sessionId, configurationId, parameterId);

        public Task<Dictionary<int, ParameterContext>?> GetParameterContextWithDependenciesAsync(int configurationId, int parameterId) =>
            _context.GetParameterContextWithDependenciesAsync(_sessionId, configurationId, parameterId);

        public Task<Dictionary<int, ParameterContext>?> GetParameterContextsWithDependenciesAsync(int configurationId, IEnumerable<int> parameterIds) =>
            _context.GetParameterContextsWithDependenciesAsync(_sessionId, configurationId, parameterIds);

        public Task<UserSettings?> GetUserSettingsAsync() => Task.FromResult<UserSettings?>(Store.UserSettings);

        /// <summary>
        /// Device settings are keyed by hardware version, spec id and online flag, shared by all
        /// sessions.
        /// </summary>
        public Task<DeviceSettings?> GetDeviceSettingsAsync(string hwVersion, int specId, bool online) => Task.FromResult(_context.GetDeviceSettings(hwVersion, specId, online));

        public Task SetUserSettingsAsync(UserSettings userSettings)
        {
            Store.UserSettings = userSettings;
            // The store gets the settings first, so the save below finds this session among those
            // holding this instance.
            return _context.UpdateUserSettingsAsync(userSettings);
        }

        public Task SetDeviceSettingsAsync(DeviceSettings deviceSettings) => _context.UpdateDeviceSettingsAsync(deviceSettings);

        public void SetSessionId(Guid sessionId) => _sessionId = sessionId;

        public Task<Session?> GetSessionAsync() => _context.GetSessionDataAsync(_sessionId);

        /// <summary>
        /// Uses the given id, not the current session's; SetSessionId is a separate call.
        /// </summary>
        public Task CreateSessionAsync(Guid sessionId) => _context.InsertSessionDataAsync(new Session { Guid = sessionId });

        public async Task DeleteSessionAsync()
        {
            // Nothing happens when the current session has no data.
            if (await GetSessionAsync() is { } session)
            {
                await DeleteSessionAsync(session);
            }
        }

        public Task DeleteSessionAsync(Session session) => _context.DeleteSessionAsync(session);

        public Task AddFotaCredentialsAsync(string token, User user, DateTimeOffset sessionExpirationDate)
        {
            // Kept only in the session's in-memory store.
            Store.FotaCredentials = (token, user, sessionExpirationDate);
            return Task.CompletedTask;
        }

        public Task<List<SearchResult>> FindComponentsWithLocalizationAsync(string searchTerm, int configurationId) =>
            _context.FindComponentsWithLocalizationAsync(searchTerm, _sessionId, configurationId);

        public Task<IoItemStatus?> GetFrameIoItemStatusAsync(int configurationId, int menuItemIndex, int frameIndex) =>
            _context.GetFrameIoItemStatusAsync(_sessionId, configurationId, menuItemIndex, frameIndex);

        public Task<DeviceGuide?> GetDeviceGuideAsync(int configurationId) => _context.GetDeviceDeviceGuide(_sessionId, configurationId);

        public Task SetDeviceGuideAsync(DeviceGuide deviceGuide) => _context.UpdateDeviceGuideAsync(deviceGuide);

        public Task<Layout?> GetLayoutAsync(int configurationId) => _context.GetLayoutAsync(_sessionId, configurationId);

        public Task UpdateLayoutAsync(int configurationId, Layout layout) => _context.UpdateLayoutAsync(_sessionId, configurationId, layout);

        /// <summary>
        /// Frames whose visibility depends on another parameter.
        /// </summary>
        public async Task<List<Frame>?> GetDependableFramesAsync(int configurationId) =>
            (await GetLayoutAsync(configurationId))?.FindAllFrames().Where(f => !string.IsNullOrEmpty(f.VisibilityDependOnId)).ToList();

        public Task<Dictionary<int, ParameterContext>?> GetModifiedParametersAsync(int configurationId) => _context.GetModifiedParametersAsync(_sessionId, configurationId);
    }
}
