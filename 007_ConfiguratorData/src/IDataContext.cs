using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Configurator.LayoutModels.DeviceGuide;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Models;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Models.Search;
using Configurator.Shared.Models.Settings;
using JetBrains.Annotations;

namespace Configurator.Data
{
    /// <summary>
    /// Database context handling all database queries and persistence.
    /// </summary>
    public interface IDataContext
    {
        /// <summary>
        /// Takes the schema version the caller expects.
        /// </summary>
        void CheckDatabase(int databaseSchemaVersion);
        /// <summary>
        /// Removes the database.
        /// </summary>
        void EnsureDeleted();
        /// <summary>
        /// Returns the schema version the database reports.
        /// </summary>
        int GetDatabaseSchemaVersion();

        /// <summary>
        /// Find a specific string ("searchterm" which is an indicator) inside the database and check if it occurs
        /// in respectively menuItem title, frame titles and frame contents.
        /// </summary>
        /// <param name="searchTerm"></param>
        /// <param name="sessionId"></param>
        /// <param name="configurationId"></param>
        /// <returns></returns>
        Task<List<SearchResult>> FindComponentsWithLocalizationAsync(string searchTerm, Guid sessionId, int configurationId);

        /// <summary>
        /// Get (deep copy) a device configuration.
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="configurationId"></param>
        /// <param name="includeParameterEntities"></param>
        /// <returns></returns>
        Task<DeviceConfiguration?> GetDeviceConfigurationAsync(Guid sessionId, int configurationId, bool includeParameterEntities = true);
        /// <summary>
        /// Loads the device guide that belongs to the given session and configuration; returns null
        /// when there is none.
        /// </summary>
        Task<DeviceGuide?> GetDeviceDeviceGuide(Guid sessionId, int configurationId);
        
        /// <summary>
        /// Gets the menu item from a specific sessionId & configurationId & menuItem-ID & frame index.
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="configurationId"></param>
        /// <param name="menuId"></param>
        /// <param name="frameIndex"></param>
        /// <returns></returns>
        Task<MenuItem?> GetMenuItemAsync(Guid sessionId, int configurationId, int menuId, int frameIndex);
        
        /// <summary>
        /// Gets the frame item from a specific sessionId & configurationId & menuItem-ID & frame index.
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="configurationId"></param>
        /// <param name="menuId"></param>
        /// <param name="frameIndex"></param>
        /// <returns></returns>
        Task<Frame?> GetFrameItemAsync(Guid sessionId, int configurationId, int menuId, int frameIndex);
        /// <summary>
        /// Returns null when no context exists for the parameter in this session and configuration.
        /// </summary>
        Task<ParameterContext?> GetParameterContextAsync(Guid sessionId, int configurationId, int parameterId);
        /// <summary>
        /// The result is keyed by parameter id and holds the requested parameter together with the
        /// contexts it depends on.
        /// </summary>
        Task<Dictionary<int, ParameterContext>?> GetParameterContextWithDependenciesAsync(Guid sessionId, int configurationId, int parameterId);
        /// <summary>
        /// Same as the single-parameter form, but the results for all requested ids are combined
        /// into one dictionary keyed by parameter id.
        /// </summary>
        Task<Dictionary<int, ParameterContext>?> GetParameterContextsWithDependenciesAsync(Guid sessionId, int configurationId, IEnumerable<int> parameterIds);
        /// <summary>
        /// Returns every parameter context of the configuration in this session, keyed by parameter
        /// id.
        /// </summary>
        Task<Dictionary<int, ParameterContext>?> GetParameterContextsAsync(Guid sessionId, int configurationId);

        /// <summary>
        /// Save localizations to database.
        /// </summary>
        /// <param name="localizations"></param>
        void SaveLocalizations(List<Localization.Models.LocalizationRoot> localizations);

        /// <summary>
        /// Gets current session or creates a new one.
        /// </summary>
        /// <param name="guid">The sessionId.</param>
        /// <returns></returns>
        Task<Session?> GetSessionDataAsync(Guid guid);
        /// <summary>
        /// Stores a new session record.
        /// </summary>
        Task InsertSessionDataAsync(Session sessionData);
        /// <summary>
        /// Writes changes to an existing session record.
        /// </summary>
        Task UpdateSessionAsync(Session session);
        /// <summary>
        /// Removes the given session record.
        /// </summary>
        Task DeleteSessionAsync(Session session);

        /// <summary>
        /// Update parameter contexts in database.
        /// Important: parameterContexts must contain properties such as ParameterId, ConfigurationId,
        /// MenuItem!
        /// </summary>
        /// <param name="parameterContexts"></param>
        /// <returns></returns>
        Task SetParameterContextsAsync([NotNull] IEnumerable<ParameterContext> parameterContexts);

        /// <summary>
        /// Insert Device Configuration into database.
        /// </summary>
        /// <returns></returns>
        Task InsertDeviceConfigurationAsync(DeviceConfiguration deviceConfiguration);
        /// <summary>
        /// Adds a new device settings record; UpdateDeviceSettingsAsync changes an existing one.
        /// </summary>
        Task InsertDeviceSettingsAsync(DeviceSettings deviceSettings);
        Task UpdateDeviceSettingsAsync(DeviceSettings deviceSettings);
        /// <summary>
        /// Writes the user settings to the database, which is separate from the per-session JSON
        /// file kept by InMemoryDataStore.
        /// </summary>
        Task UpdateUserSettingsAsync(UserSettings userSettings);
        Task UpdateDeviceGuideAsync(DeviceGuide deviceGuide);
        /// <summary>
        /// Takes the menu item index and the frame index of the frame whose io status is wanted.
        /// </summary>
        Task<IoItemStatus?> GetFrameIoItemStatusAsync(Guid sessionId, int configurationId, int menuItemIndex, int frameIndex);
        /// <summary>
        /// Session id and configuration id together select which layout is read or written.
        /// </summary>
        Task<Layout?> GetLayoutAsync(Guid sessionId, int configurationId);
        Task UpdateLayoutAsync(Guid sessionId, int configurationId, Layout layout);
        /// <summary>
        /// Returns only the parameters that count as modified, keyed by parameter id.
        /// </summary>
        Task<Dictionary<int, ParameterContext>?> GetModifiedParametersAsync(Guid sessionId, int configurationId);
    }
}
