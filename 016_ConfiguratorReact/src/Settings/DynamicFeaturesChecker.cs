/*
 * Reads feature flags from a features.json embedded in the assembly. A features.json in the user's
 * Documents under the configured application directory is layered on top of it; the later source
 * wins per key and reloads on change. The built configuration is kept in _configuration. If
 * building fails, that field stays null and every query reports the feature as off, empty or null.
 * A flag is either a plain boolean or an object section bound to DynamicOnlineFeature, which
 * decides per device family and firmware version.
 */
using System;
using System.IO;
using System.Reflection;
using Configurator.Base.Device;
using Configurator.Shared.Configuration;
using Microsoft.Extensions.Configuration;

namespace ConfiguratorReact.Settings
{
	public class DynamicFeaturesChecker : IDynamicFeaturesChecker
	{
		private const string FeaturesJsonFileName = "features.json";
		private static readonly NLog.ILogger Logger = NLog.LogManager.GetCurrentClassLogger();

		private readonly IConfiguration _configuration;

		/// <summary>
		/// Located file "features.json" has settings for enabling/disabling configurator features.
		/// </summary>
		public DynamicFeaturesChecker(IConfiguration appConfiguration)
		{
			var executingAssembly = Assembly.GetExecutingAssembly();
			var pathToEmbeddedFeaturesFile = executingAssembly.GetName().Name + ".features.json";
			// The resource name is the assembly name plus ".features.json". A missing resource
			// throws out of the constructor, because that throw sits outside the try below.
			var embeddedJsonStream = executingAssembly.GetManifestResourceStream(pathToEmbeddedFeaturesFile);
			if (embeddedJsonStream == null)
			{
				Logger.Error("Could not find the embedded features.json file at {PathToEmbeddedFeaturesFile}", pathToEmbeddedFeaturesFile);
				throw new FileNotFoundException($"Could not find the embedded features.json file at {pathToEmbeddedFeaturesFile}");
			}

			var featuresConfigurationBuilder = new ConfigurationBuilder().AddJsonStream(embeddedJsonStream);

			// Path.Combine throws if "ApplicationDirectory" is not configured.
			var pathToUpdatedFeaturesFile = Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments),
				appConfiguration["ApplicationDirectory"],
				FeaturesJsonFileName
			);

			if (File.Exists(pathToUpdatedFeaturesFile))
			{
				Logger.Info($"Dynamic features configuration file will be loaded from `{pathToUpdatedFeaturesFile}`");
				// This file is added after the embedded stream, so its keys override the embedded
				// ones. It is registered only if it exists at startup, so a file created later is
				// not picked up.
				featuresConfigurationBuilder.AddJsonFile(pathToUpdatedFeaturesFile, optional: true, reloadOnChange: true);
			}
			else
			{
				Logger.Info($"Dynamic features configuration file was not found, tried path: `{pathToUpdatedFeaturesFile}`");
			}

			try
			{
				_configuration = featuresConfigurationBuilder.Build();
				Logger.Info("Successfully loaded dynamically enabled/disabled features configuration.");
			}
			catch (InvalidDataException e)
			{
				Logger.Warn("Failed to load dynamically enabled/disabled features configuration.");
				// Only the doubly nested inner message is logged. In either catch, _configuration
				// stays null.
				Logger.Error(e.InnerException?.InnerException?.Message);
			}
			catch (Exception e)
			{
				Logger.Error(e, "Failed to load dynamically enabled/disabled features configuration.");
			}
		}

		public bool HasFeatureFlag(DynamicFeature feature)
		{
			// A missing key binds to false.
			return _configuration != null && _configuration.GetSection(feature.ToString()).Get<bool>();
		}

		/// <summary>
		/// Checks run in order: no configuration, no section, a scalar value such as "X": true that
		/// applies to every device, and an object section bound to DynamicOnlineFeature. A binding
		/// failure counts as disabled.
		/// </summary>
		public bool HasFeatureFlag(DynamicFeature feature, DeviceFamily deviceFamily, string firmwareVersion)
		{
			if (_configuration == null)
			{
				return false;
			}

			var featureSection = _configuration.GetSection(feature.ToString());
			if (!featureSection.Exists())
			{
				return false;
			}

			if (featureSection.Value != null)
			{
				return featureSection.Get<bool>();
			}

			DynamicOnlineFeature dynamicOnlineFeature;
			try
			{
				dynamicOnlineFeature = featureSection.Get<DynamicOnlineFeature>();
			}
			catch
			{
				return false;
			}

			return dynamicOnlineFeature.IsFeatureEnabled(deviceFamily, firmwareVersion);
		}

		public System.Collections.Generic.IDictionary<string, bool> GetFeatureFlags()
		{
			// A new empty dictionary is returned when no configuration loaded.
			return _configuration == null
				? new System.Collections.Generic.Dictionary<string, bool>()
				: _configuration.Get<System.Collections.Generic.IDictionary<string, bool>>();
		}

		public T GetFeature<T>(DynamicFeature feature) where T : class
		{
			// Returns null when no configuration was loaded.
			return _configuration?.GetSection(feature.ToString()).Get<T>();
		}
	}
}
