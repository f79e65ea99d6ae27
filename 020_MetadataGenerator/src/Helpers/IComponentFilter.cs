using System.Collections.Generic;
using MetadataGenerator.Base;
using MetadataGenerator.BaseExtension;
using MetadataGenerator.SpecExp;

namespace MetadataGenerator.Helpers;

/// <summary>
/// Provides methods responsible for filtering software versions, validating hardware existence,
/// and managing component software items.
/// </summary>
public interface IComponentFilter
{
    /// <summary>
    /// Checks if the given hardware version type exists within the provided hardware list.
    /// </summary>
    /// <param name="hardwares">List of hardware objects to check.</param>
    /// <param name="hardwareVersion">Hardware version type to search for.</param>
    /// <returns>True if the hardware version exists, otherwise false.</returns>
    bool HardwareExistsInHardwareVersions(List<MetadataGenerator.BaseExtension.Hardware> hardwares, string hardwareVersion);

    /// <summary>
    /// Filters software versions based on the specified software version.
    /// Reorganizes software objects to ensure software versions are in ascending order.
    /// </summary>
    /// <param name="document">Base extensions document containing software data.</param>
    /// <param name="softwareVersion">Software version to filter by.</param>
    /// <returns>Filtered and ordered list of software objects.</returns>
    List<MetadataGenerator.BaseExtension.Software> FilterSoftwares(MetadataGenerator.BaseExtension.BaseExtensions document, System.Version softwareVersion);

    /// <summary>
    /// Gets the last software version from the base extensions document.
    /// </summary>
    /// <param name="document">Document containing software versions.</param>
    /// <returns>Last software version</returns>
    MetadataGenerator.BaseExtension.Software GetLastSoftware(MetadataGenerator.BaseExtension.BaseExtensions document);

    /// <summary>
    /// Updates the lists of software objects by adding software objects with the specified hardware version
    /// extracted from extended hardware.
    /// </summary>
    /// <param name="softwares">List of software objects to update.</param>
    /// <param name="hardwareVersion">Hardware version type to filter by.</param>
    void UpdateSoftwaresForExtendedHardware(List<MetadataGenerator.BaseExtension.Software> softwares, string hardwareVersion);

    /// <summary>
    /// Updates the lists of software objects by adding software objects with the specified hardware version.
    /// </summary>
    /// <param name="softwares">List of software objects to update.</param>
    /// <param name="hardwareVersion">Hardware version type to filter by.</param>
    void UpdateSoftwaresForHardware(List<MetadataGenerator.BaseExtension.Software> softwares, string hardwareVersion, Spec2 specDoc);

    /// <summary>
    /// Replaces software component placeholders with all items from the software items list
    /// sorted in the order they appear in the software list.
    /// </summary>
    /// <param name="components">List of component items to process.</param>
    /// <param name="softwares">List of software objects containing items to replace placeholders.</param>
    void ReplaceSoftwarePlaceholdersWithItems(List<MetadataGenerator.Base.Component> components, List<MetadataGenerator.BaseExtension.Software> softwares);
    
    /// <summary>
    /// Removes all custom IO items that do not match the specified ioStyle
    /// </summary>
    /// <param name="components">List of component items to process.</param>
    void RemoveNotMatchingCustomIoItems(List<MetadataGenerator.Base.Component> components);
}
