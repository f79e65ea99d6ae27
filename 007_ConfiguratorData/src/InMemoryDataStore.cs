/*
 * Holds one session's state in memory and persists only its user settings, as indented JSON
 * without null members, in a per-session file. The session constructor builds the file path and
 * loads settings from it; Save writes them back unless DoNothingOnSave is set, and Destroy deletes
 * the file. SetDataStore copies another store's state into this one.
 */
using Configurator.LayoutModels.DeviceGuide;
using Configurator.Shared.Models;
using Configurator.Shared.Models.Fota;
using Configurator.Shared.Models.Settings;
using Configurator.Shared.Options;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using NLog;
using Configurator.Shared.Exceptions;
using Microsoft.Extensions.Options;
using EnsureThat;

namespace Configurator.Data
{
    public class InMemoryDataStore
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private static readonly JsonSerializerOptions UserSettingsSerializerOptions = new()
        {
            DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull,
            WriteIndented = true
        };

        /// <summary>
        /// A session is used to identify any cached parameterContexts from previous iterations.
        /// </summary>
        public Session? Session { get; set; }
        public DeviceConfiguration? Configuration { get; set; }
        public UserSettings UserSettings { get; set; }
        public DeviceGuide? DeviceGuide { get; set; }
        public string? Language { get; set; }
        /// <summary>
        /// The firmware-over-the-air sign-in of the session, kept in memory only.
        /// </summary>
        public (string Token, User User, DateTimeOffset Expiration)? FotaCredentials { get; set; }


        // _settingsPath is the path of the user settings file of the session.
        private readonly string _settingsPath;

        /// <summary>
        /// Init-only, so a store is either always or never written by Save.
        /// </summary>
        public bool DoNothingOnSave { get; init; }

        /// <summary>
        /// Sets no settings path and loads no user settings from a file.
        /// </summary>
        public InMemoryDataStore()
        {
        }

        /// <summary>
        /// The empty session id maps to "UserSettings.json"; any other id, say 1b2c…, maps to
        /// "UserSettings-1b2c….json" in the given directory.
        /// </summary>
        public InMemoryDataStore(Guid sessionId, string pathToSettingsDirectory)
        {
            // generate file path
            _settingsPath = Path.Combine(pathToSettingsDirectory, sessionId == Guid.Empty ? "UserSettings.json" : $"UserSettings-{sessionId}.json");

            // deserialize user settings
            UserSettings = GetUserSettings();
        }

        /// <summary>
        /// Copies references, not contents, and leaves Language and FotaCredentials unchanged.
        /// </summary>
        internal void SetDataStore(InMemoryDataStore dataStore)
        {
            Session = dataStore.Session;
            Configuration = dataStore.Configuration;
            UserSettings = dataStore.UserSettings;
            DeviceGuide = dataStore.DeviceGuide;
        }

        public void Save()
        {
            if (!DoNothingOnSave)
            {
                // save user settings
                SaveUserSettingsToFile();
            }
        }

        public void Destroy()
        {
            // delete user settings
            DeleteUserSettingsFile();
        }

        private void SaveUserSettingsToFile()
        {
            File.WriteAllText(_settingsPath, JsonSerializer.Serialize(UserSettings, UserSettingsSerializerOptions), Encoding.UTF8);
        }

        private UserSettings GetUserSettings()
        {
            // A first run with no file starts from default settings.
            if (!File.Exists(_settingsPath))
            {
                return new UserSettings();
            }

            // Any read or parse failure is logged and falls back to defaults, so a damaged file
            // does not stop the store from being created.
            try
            {
                return JsonSerializer.Deserialize<UserSettings>(File.ReadAllText(_settingsPath, Encoding.UTF8), UserSettingsSerializerOptions)!;
            }
            catch (Exception e)
            {
                Logger.Warn("Unable to deserialize UserSettings");
                Logger.Error(e);
                return new UserSettings();
            }
        }

        private void DeleteUserSettingsFile()
        {
            // Deleting only an existing file lets Destroy run more than once without throwing on a
            // missing file.
            if (File.Exists(_settingsPath))
            {
                File.Delete(_settingsPath);
            }
        }
    }
}
