using System.Collections.Generic;
using Configurator.Base.Device;

namespace Configurator.Shared.Configuration;

/// <summary>
/// Reads dynamic features as flags, optionally for a device family and firmware version, or as
/// typed values through GetFeature.
/// </summary>
public interface IDynamicFeaturesChecker
{
    bool HasFeatureFlag(DynamicFeature feature);
    bool HasFeatureFlag(DynamicFeature feature, DeviceFamily deviceFamily, string firmwareVersion);
    IDictionary<string, bool> GetFeatureFlags();
    /// <summary>
    /// Returns null when the feature has no value of type T.
    /// </summary>
    T? GetFeature<T>(DynamicFeature feature) where T : class;

    /// <summary>
    /// The folder configurations are loaded from instead of the bundled ones, if one is set.
    /// </summary>
    string GetConfigurationPath() => GetFeature<string>(DynamicFeature.ConfigurationsPath);

    /// <summary>
    /// The folder that holds the specs of a device family, from the family-to-folder map.
    /// </summary>
    string GetSpecFolderPath(DeviceFamily family) =>
        GetFeature<Dictionary<string, string>>(DynamicFeature.FoldersForSpecs) is { } folders &&
        folders.TryGetValue(family.ToString(), out var path)
            ? path
            : null;
}
