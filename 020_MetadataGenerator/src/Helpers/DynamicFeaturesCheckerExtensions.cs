using System.Collections.Generic;
using Configurator.Base.Device;
using Configurator.Shared.Configuration;

namespace MetadataGenerator.Helpers;

public static class DynamicFeaturesCheckerExtensions
{
    /// <summary>
    /// The folder that the FoldersForSpecs feature names for the family, or null when it names none.
    /// </summary>
    public static string? GetSpecFolderPath(this IDynamicFeaturesChecker featuresChecker, DeviceFamily family) =>
        featuresChecker.GetFeature<Dictionary<DeviceFamily, string>>(DynamicFeature.FoldersForSpecs)?.GetValueOrDefault(family);
}
