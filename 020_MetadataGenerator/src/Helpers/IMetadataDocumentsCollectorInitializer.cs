using Configurator.Base.Device;
using Configurator.Shared.Configuration.ConfigurationInfo;

namespace MetadataGenerator.Helpers;

/// <summary>
/// Loads family metadata from an assembly or the file system, then hands out the collector.
/// </summary>
public interface IMetadataDocumentsCollectorInitializer
{
    /// <summary>
    /// This will initialize configuration metadata from assembly for the given family.
    /// </summary>
    /// <param name="deviceFamily">Device family is mention in file folerer -> device-family/file-name.xml.<br /> eg: 290 or 293.</param>
    /// <param name="familyName">Relative path to the folder with the configuration from device family folder.<br /> eg: Pro4x21 or Pro4x23.</param>
    /// <returns><see cref="bool"/> i: <br /> True - initialization succeeded. <br /> False - initialization failed.</returns>
    bool InitFromAssembly(DeviceFamily deviceFamily, string familyName);

    /// <summary>
    /// This will initialize configuration metadata from filesystem for the given family. You will need to supply
    /// exact path with ConfigurationRoot to folder with the configuration.
    /// </summary>
    /// <param name="deviceFamily">Device family is mention in file folerer -> device-family/file-name.xml.<br /> eg: 290 or 293.</param>
    /// <param name="familyName">Placeholder.</param>
    /// <param name="sourceType">Configuration source type.</param>
    /// <param name="path">Path to the device family folder.</param>
    /// <returns>Empty string when initialization succeeded or error message.</returns>
    string InitFromFileSystem(DeviceFamily deviceFamily, string familyName, ConfigurationSourceType sourceType, string path);

    /// <summary>
    /// Retrieves collector.
    /// </summary>
    /// <returns>Collector for configurations.</returns>
    IMetadataDocumentsCollector GetCollector();
}
