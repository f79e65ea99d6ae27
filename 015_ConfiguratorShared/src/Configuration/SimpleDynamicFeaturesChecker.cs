/*
 * Answers feature-flag queries from a dictionary that maps each DynamicFeature to an untyped
 * value, either a boolean or an object such as DynamicOnlineFeature. The plain checks treat only a
 * boxed true as enabled. The device-aware check also applies family and minimum-firmware rules to
 * DynamicOnlineFeature values.
 */
using Configurator.Base.Device;
using EnsureThat;
using Semver;

namespace Configurator.Shared.Configuration;

public class SimpleDynamicFeaturesChecker : IDynamicFeaturesChecker
{
    private readonly Dictionary<DynamicFeature, object> _features;

    /// <summary>
    /// Each listed feature maps to boxed true, and a duplicate in the array makes ToDictionary
    /// throw.
    /// </summary>
    public SimpleDynamicFeaturesChecker(params DynamicFeature[] enabledFeatures)
        : this(enabledFeatures.ToDictionary(feature => feature, feature => (object)true))
    {
    }

    public SimpleDynamicFeaturesChecker(Dictionary<DynamicFeature, object> features)
    {
        _features = EnsureArg6.IsNotNull(features, null, nameof(features));
    }

    public bool HasFeatureFlag(DynamicFeature feature)
    {
        // Any value other than true, including a DynamicOnlineFeature, reads as disabled here.
        if (_features.TryGetValue(feature, out var value))
            return true.Equals(value);

        return false;
    }
    
    public bool HasFeatureFlag(DynamicFeature feature, DeviceFamily deviceFamily, string firmwareVersion)
    {
        if (!_features.TryGetValue(feature, out var value))
            return false;
        
        if (value is DynamicOnlineFeature dynamicFeature)
        {
            if (deviceFamily != dynamicFeature.DeviceFamily)
                return false;

            if (dynamicFeature.IsEnabledByDefault)
                return true;

            if (string.IsNullOrWhiteSpace(firmwareVersion) || string.IsNullOrWhiteSpace(dynamicFeature.MinFwVersion))
                return false;

            // Unlike DynamicOnlineFeature.IsFeatureEnabled, this applies semantic-version
            // precedence to every family, so a minimum newer than the current version disables the
            // feature.
            var minSemantic = SemVersion.Parse(dynamicFeature.MinFwVersion, SemVersionStyles.Any);
            var currSemantic = SemVersion.Parse(firmwareVersion, SemVersionStyles.Any);

            if (minSemantic.ComparePrecedenceTo(currSemantic) > 0)
                return false;
        }
        else
        {
            return true.Equals(value);
        }

        return true;
    }

    public IDictionary<string, bool> GetFeatureFlags()
    {
        // Only boolean entries are exported, keyed by the enum name, and object-valued features
        // are dropped.
        return _features
            .Where(kv => kv.Value is bool)
            .ToDictionary(kv => kv.Key.ToString(),
                kv => (bool)kv.Value);
    }

    public T GetFeature<T>(DynamicFeature feature) where T : class
    {
        // Returns null both when the feature is absent and when its value is not a T.
        if (_features.TryGetValue(feature, out var value) && value is T result)
        {
            return result;
        }

        return null;
    }

    public static IDynamicFeaturesChecker NoDynamicFeaturesEnabled
    {
        get;
    } = new SimpleDynamicFeaturesChecker();
}
