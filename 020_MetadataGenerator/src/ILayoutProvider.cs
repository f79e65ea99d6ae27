using System;
using System.Collections.Generic;
using Configurator.Shared.Web;
using MetadataGenerator.Metadata;

namespace MetadataGenerator;

/// <summary>
/// Entry point that builds the root layout for one device and software version.
/// </summary>
public interface ILayoutProvider
{
    /// <summary>
    /// Provides UI metadata for given parameters
    /// </summary>
    /// <param name="hardwareVersion">Hardware version/type Pro4x21, 290, etc.</param>
    /// <param name="softwareVersion">Software version</param>
    /// <param name="specId">Allows to display different layout for different spec</param>
    /// <param name="featureSet">List of enabled features</param>
    /// <param name="resolveComponents">If true then all components will be resolved and read from docs</param>
    /// <param name="availableSpecKeys">Licenses available on spec. The licenses list can be obtained by <see cref="AspDbInit.GetSpecTypesByMacAddress"/></param>
    /// <returns>Root Layout</returns>
    Result<LayoutMetadata> Provide(string hardwareVersion, Version softwareVersion, int specId = 1, IEnumerable<int> featureSet = null, bool resolveComponents = true, IEnumerable<Guid> availableSpecKeys = null);
}
