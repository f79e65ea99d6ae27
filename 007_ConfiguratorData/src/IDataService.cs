using Configurator.LayoutModels.DeviceGuide;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Models;
using Configurator.Shared.Models.Fota;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Models.Search;
using Configurator.Shared.Models.Settings;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Configurator.Data
{
    /// <summary>
    /// Data service interacts with database and interface of Configurator.
    /// </summary>
    public interface IDataService
    {
        /// <summary>
        /// resetDb asks for the database to be recreated; dropDatabase, when given, is passed a
        /// string and a cancellation token to do the dropping.
        /// </summary>
        void EnsureDbExists(bool resetDb, int databaseSchemaVersion, Action<string, CancellationToken>? dropDatabase = null);

        /// <summary>
        /// Setting the currently used language.
        /// </summary>
        /// <param name="language"></param>
        Task SetCurrentLanguageAsync(string language);

        /// <summary>
        /// Get de currently used language.
        /// </summary>
        /// <returns></returns>
        Task<string> GetCurrentLanguageAsync();

        /// <summary>
        /// Gets the menu item from a specific sessionId & configurationId & menuItem-ID & frame index.
        /// </summary>
        /// <param name="configurationId"></param>
        /// <param name="menuId"></param>
        /// <param name="frameIndex"></param>
        /// <returns></returns>
        Task<MenuItem?> GetMenuItemAsync(int configurationId, int menuId, int frameIndex);

        /// <summary>
        /// Gets the frame item from a specific sessionId & configurationId & menuItem-ID & frame index.
        /// </summary>
        /// <param name="configurationId"></param>
        /// <param name="menuId"></param>
        /// <param name="frameIndex"></param>
        /// <returns></returns>
        Task<Frame?> GetFrameItemAsync(int configurationId, int menuId, int frameIndex);

        /// <summary>
        /// Get a device configuration.
        /// </summary>
        /// <param name="configurationId"></param>
        /// <param name="includeParameterEntities"></param>
        Task<DeviceConfiguration?> GetDeviceConfigurationAsync(int configurationId, bool includeParameterEntities = true);

        /// <summary>
        /// Inserts a new configuration and returns its ID.
        /// </summary>
        /// <param name="configuration"></param>
        Task<int> InsertDeviceConfigurationAsync(DeviceConfiguration configuration);

        /// <summary>
        /// Gets ParameterContext by configurationId.
        /// </summary>
        /// <param name="configurationId"></param>
        /// <returns>The ParameterContexts by configuration id.</returns>
        Task<Dictionary<int, ParameterContext>?> GetParameterContextsAsync(int configurationId);

        /// <summary>
        /// Update parameterContexts in database.
        /// Important: parameterContexts must contain properties such as ParameterId, ConfigurationId,
        /// MenuItem!
        /// </summary>
        /// <param name="parameterContexts"></param>
        Task SetParameterContextsAsync(IEnumerable<ParameterContext> parameterContexts);
        /// <summary>
        /// Dictionary form of the overload above; the same rule applies that each context must
        /// carry ParameterId, ConfigurationId and MenuItem.
        /// </summary>
        Task SetParameterContextsAsync(IDictionary<int, ParameterContext> parameterContexts);

        /// <summary>
        /// Find parameter context by a parameterId and a configurationId.
        /// </summary>
        /// <param name="configurationId"></param>
        /// <param name="parameterId"></param>
        /// <returns></returns>
        Task<ParameterContext?> GetParameterContextAsync(int configurationId, int parameterId);

        /// <summary>
        /// Get a parameter context and all its dependencies.
        /// </summary>
        /// <param name="configurationId"></param>
        /// <param name="parameterId"></param>
        /// <returns></returns>
        Task<Dictionary<int, ParameterContext>?> GetParameterContextWithDependenciesAsync(int configurationId, int parameterId);

        /// <summary>
        /// Gets parameter contexts and its dependencies.
        /// </summary>
        /// <param name="configurationId"></param>
        /// <param name="parameterIds"></param>
        /// <returns></returns>
        Task<Dictionary<int, ParameterContext>?> GetParameterContextsWithDependenciesAsync(int configurationId, IEnumerable<int> parameterIds);

        /// <summary>
        /// Gets user settings from database.
        /// </summary>
        /// <returns></returns>
        Task<UserSettings?> GetUserSettingsAsync();

        /// <summary>
        /// Gets device settings by hardware version, spec id and online state.
        /// </summary>
        /// <param name="hwVersion"></param>
        /// <param name="specId"></param>
        /// <param name="online"></param>
        /// <returns>The matching device settings.</returns>
        Task<DeviceSettings?> GetDeviceSettingsAsync(string hwVersion, int specId, bool online);

        /// <summary>
        /// Update UserSettings to database.
        /// </summary>
        /// <param name="userSettings"></param>
        Task SetUserSettingsAsync(UserSettings userSettings);

        /// <summary>
        /// Update DeviceSetting if it exists or add a new one if it doesn't exist in database.
        /// </summary>
        /// <param name="deviceSettings"></param>
        Task SetDeviceSettingsAsync(DeviceSettings deviceSettings);

        /// <summary>
        /// Set/switch your current session id.
        /// </summary>
        /// <param name="sessionId"></param>
        void SetSessionId(Guid sessionId);

        /// <summary>
        /// Get/create session from database.
        /// </summary>
        /// <returns></returns>
        Task<Session?> GetSessionAsync();

        /// <summary>
        /// Create a session and insert it into database.
        /// </summary>
        /// <param name="sessionId"></param>
        Task CreateSessionAsync(Guid sessionId);

        /// <summary>
        /// Delete session from database.
        /// </summary>
        Task DeleteSessionAsync();
        /// <summary>
        /// Deletes the given session instead of the one set through SetSessionId.
        /// </summary>
        Task DeleteSessionAsync(Session session);

        /// <summary>
        /// Add fota credentials to session.
        /// </summary>
        /// <param name="token"></param>
        ///  <param name="user"></param>
        /// <param name="sessionExpirationDate"></param>
        Task AddFotaCredentialsAsync(string token, User user, DateTimeOffset sessionExpirationDate);

        /// <summary>
        /// Find a specific string ("searchterm" which is an indicator) inside the database and check if it occurs
        /// in respectively menuItem title, frame titles and frame contents.
        /// </summary>
        /// <param name="searchTerm"></param>
        /// <param name="configurationId"></param>
        /// <returns></returns>
        Task<List<SearchResult>> FindComponentsWithLocalizationAsync(string searchTerm, int configurationId);

        /// <summary>
        /// Gets io item from database.
        /// </summary>
        /// <param name="configurationId"></param>
        /// <param name="menuItemIndex"></param>
        /// <param name="frameIndex"></param>
        /// <returns></returns>
        Task<IoItemStatus?> GetFrameIoItemStatusAsync(int configurationId, int menuItemIndex, int frameIndex);
        
        /// <summary>
        /// Unlike IDataContext, no session id is passed here; the session set through SetSessionId
        /// is used.
        /// </summary>
        Task<DeviceGuide?> GetDeviceGuideAsync(int configurationId);
        /// <summary>
        /// Saves the given device guide.
        /// </summary>
        Task SetDeviceGuideAsync(DeviceGuide deviceGuide);
        
        /// <summary>
        /// Reads and writes the layout for a configuration in the current session.
        /// </summary>
        Task<Layout?> GetLayoutAsync(int configurationId);
        Task UpdateLayoutAsync(int configurationId, Layout layout);
        /// <summary>
        /// Returns frames for the configuration, or null when there are none.
        /// </summary>
        Task<List<Frame>?> GetDependableFramesAsync(int configurationId);
        /// <summary>
        /// Modified parameters of the configuration in the current session, keyed by parameter id.
        /// </summary>
        Task<Dictionary<int, ParameterContext>?> GetModifiedParametersAsync(int configurationId);
    }
}
