/*
 * Per-device-family registry of configuration sources, kept alongside each family's minimum
 * configurable firmware version and a flag marking that configuration setup has finished.
 * SetConfigurationAs sends each source type to the matching ConfigurationInfo setter. It creates
 * the entry for a family on first use and updates that same entry afterwards. Query methods answer
 * across all families or for a single one, returning null where nothing was recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Configurator.Base;
using Configurator.Base.Device;
using Configurator.Shared.Device;
using NLog;

namespace Configurator.Shared.Configuration.ConfigurationInfo
{
    public class ConfigurationsInfo
    {
        /// <summary>
        /// Set only by SetConfigurationInitialized and never cleared.
        /// </summary>
        public bool IsConfigurationInitialized { get; private set; }

        /// <summary>
        /// Guards only the creation of new entries in GetOrCreateConfigurationInfo.
        /// </summary>
        private readonly object _lock = new object();
        
        private readonly Dictionary<DeviceFamily, ConfigurationInfo> _configurationInfo =
            new Dictionary<DeviceFamily, ConfigurationInfo>();
        
        private readonly Dictionary<DeviceFamily, string> _minConfigurableFirmwareVersions = new();

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public void SetConfigurationAs(DeviceFamily deviceFamily, ConfigurationSourceType sourceType, string configurationsPath)
        {
            switch (sourceType)
            {
                case ConfigurationSourceType.External:
                    SetAsExternalConfiguration(deviceFamily, configurationsPath);
                    break;
                case ConfigurationSourceType.Cloud:
                    SetAsCloudConfiguration(deviceFamily, configurationsPath);
                    break;
                case ConfigurationSourceType.Embedded:
                    SetAsEmbeddedConfiguration(deviceFamily);
                    break;
                case ConfigurationSourceType.None:
                default:
                    // None and any unlisted value are rejected, so every stored entry has a real
                    // source type.
                    throw new NotSupportedException($"Configuration source type `{sourceType}` is not supported");
            }
        }

        public void SetConfigurationInitialized()
        {
            IsConfigurationInitialized = true;
        }

        public bool AnyConfigurationSourcesAs(ConfigurationSourceType configurationSourceType)
        {
            return _configurationInfo.Values.Any(info => info.SourceType == configurationSourceType);
        }

        /// <summary>
        /// Returns null when no family uses a cloud source, or when none of the cloud entries has a
        /// publish time.
        /// </summary>
        public DateTime? GetLatestCloudPublishTime()
        {
            return _configurationInfo.Values
                .Where(info => info.SourceType == ConfigurationSourceType.Cloud)
                .Where(info => info.PublishTime != null)
                .Max(info => info.PublishTime);
        }

        /// <summary>
        /// Returns null for a family that was never configured.
        /// </summary>
        public ConfigurationInfo GetConfigurationInfo(DeviceFamily deviceFamily)
        {
            _configurationInfo.TryGetValue(deviceFamily, out var result);
            return result;
        }

        public void SetMinConfigurableFirmwareVersion(DeviceFamily deviceFamily, string minConfigurableFirmwareVersion)
        {
            // Null, empty or whitespace values are logged and ignored, so any earlier value for
            // the family is kept.
            if (string.IsNullOrWhiteSpace(minConfigurableFirmwareVersion))
            {
                Logger.Warn(
                    "Received minimum configurable firmware version for {DeviceFamily} is not valid (value: {Value}). Value will not be set",
                    deviceFamily, minConfigurableFirmwareVersion);
                return;
            }
            
            // The indexer replaces any earlier value for the family.
            _minConfigurableFirmwareVersions[deviceFamily] = minConfigurableFirmwareVersion;
        }

        public string? GetMinConfigurableFirmwareVersion(DeviceFamily deviceFamily)
        {
            if (!_minConfigurableFirmwareVersions.TryGetValue(deviceFamily, out var minConfigurableFirmwareVersion))
            {
                return null;
            }

            return minConfigurableFirmwareVersion;
        }

        private void SetAsEmbeddedConfiguration(DeviceFamily deviceFamily)
        {
            var configurationInfo = GetOrCreateConfigurationInfo(deviceFamily);
            configurationInfo.SetAsEmbedded(deviceFamily);
        }
        
        private void SetAsCloudConfiguration(DeviceFamily deviceFamily, string pathToCurrentCloudConfigurations)
        {
            var configurationInfo = GetOrCreateConfigurationInfo(deviceFamily);
            configurationInfo.SetAsCloud(deviceFamily, pathToCurrentCloudConfigurations);
        }
        
        private void SetAsExternalConfiguration(DeviceFamily deviceFamily, string configurationsPath)
        {
            var configurationInfo = GetOrCreateConfigurationInfo(deviceFamily);
            configurationInfo.SetAsExternal(configurationsPath);
        }

        /// <summary>
        /// The first lookup runs without the lock. The lookup is repeated inside the lock, so two
        /// callers racing for the same family create only one entry, and Add never meets a
        /// duplicate key.
        /// </summary>
        private ConfigurationInfo GetOrCreateConfigurationInfo(DeviceFamily deviceFamily)
        {
            if (!_configurationInfo.TryGetValue(deviceFamily, out var configurationInfo))
            {
                lock (_lock)
                {
                    if (!_configurationInfo.TryGetValue(deviceFamily, out configurationInfo))
                    {
                        configurationInfo = new(); 
                        _configurationInfo.Add(deviceFamily, configurationInfo);
                    }
                }
            }

            return configurationInfo;
        }
    }
}
