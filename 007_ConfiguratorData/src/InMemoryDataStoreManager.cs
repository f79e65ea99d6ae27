using Configurator.Shared.Exceptions;
using Configurator.Shared.Options;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using NLog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using EnsureThat;

namespace Configurator.Data
{
    /// <summary>
    /// This class manages data store sessions.
    /// </summary>
    public sealed partial class InMemoryDataStoreManager : IDisposable
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly string _pathToSettingsDirectory;
        private readonly int _maxConcurrentSessions;

        // a session guid is used as a key in order to access an inmemory data store.
        private readonly ConcurrentDictionary<Guid, InMemoryDataStore> _dataStoreSessions = new();
        private readonly object _createLock = new();

        /// <summary>
        /// Builds the settings directory under the local application data folder and makes sure it
        /// exists before any session store writes to it.
        /// </summary>
        public InMemoryDataStoreManager([NotNull] IConfiguration configuration, [NotNull] IOptions<SessionOptions> sessionOptions)
        {
            EnsureArg6.IsNotNull(configuration, null, nameof(configuration));

            // The "ApplicationDirectory" setting names the folder that is joined onto the local
            // application data path.
            var pathToSettingsDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), configuration.GetSection("ApplicationDirectory").Value);

            if (!Directory.Exists(pathToSettingsDirectory))
            {
                // Create the settings directory in the local ApplicationData folder
                Directory.CreateDirectory(pathToSettingsDirectory);
            }

            _pathToSettingsDirectory = pathToSettingsDirectory;
            _maxConcurrentSessions = sessionOptions.Value.MaxConcurrentSessions;
        }

        /// <summary>
        /// Registers the given store under the empty Guid with a limit of one session, so only that
        /// id can be fetched and any new id is refused.
        /// </summary>
        internal InMemoryDataStoreManager(InMemoryDataStore dataStore)
        {
            _pathToSettingsDirectory = string.Empty;
            _maxConcurrentSessions = 1;
            _dataStoreSessions.TryAdd(Guid.Empty, dataStore);
        }

        /// <summary>
        /// Get an existing or new inmemory data store by session.
        /// </summary>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        /// <exception cref="SessionsExceededMaximumException"></exception>
        public InMemoryDataStore GetOrCreateDataStore(Guid sessionId)
        {
            // get (or generate new) in memory data store by session
            if (!_dataStoreSessions.TryGetValue(sessionId, out var dataStore))
            {
                lock (_createLock)
                {
                    if (_dataStoreSessions.TryGetValue(sessionId, out dataStore))
                    {
                        return dataStore;
                    }

                    // The count check and the insert below run under one lock, so concurrent callers
                    // cannot push the number of sessions past the limit or build two stores for one id.
                    if (_dataStoreSessions.Count >= _maxConcurrentSessions)
                    {
                        throw new SessionsExceededMaximumException($"Maximum amount of concurrent sessions has been reached (Max. {_maxConcurrentSessions})");
                    }

                    // Creating the store reads that session's settings file, if one exists, before the
                    // store is registered.
                    dataStore = new InMemoryDataStore(sessionId, _pathToSettingsDirectory);
                    SetDataStore(sessionId, dataStore);
                }
            }
            return dataStore;
        }

        public void RemoveDataStore(Guid sessionId)
        {
            // Deletes the settings file only when the session was actually registered; unknown ids
            // do nothing.
            if (_dataStoreSessions.TryRemove(sessionId, out var dataStore))
            {
                dataStore.Destroy();
            }
        }

        public IEnumerable<InMemoryDataStore> GetAllDataStores()
        {
            // Returns a live view of the dictionary, not a copy; sessions added or removed later
            // show up in it.
            return _dataStoreSessions.Values;
        }

        /// <summary>
        /// Persists every session's user settings on shutdown; stores with DoNothingOnSave set are
        /// skipped by their own Save.
        /// </summary>
        public void Dispose()
        {
            Logger.Info($"Saving data store sessions");
            foreach (var store in _dataStoreSessions.Values)
            {
                store.Save();
            }
            Logger.Info($"Data store sessions have been saved");
        }

        /// <summary>
        /// Replaces any store already registered for the id without calling Destroy on it.
        /// </summary>
        internal void SetDataStore(Guid sessionId, InMemoryDataStore dataStore)
        {
            _dataStoreSessions[sessionId] = dataStore;
        }
    }
}
