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
}
