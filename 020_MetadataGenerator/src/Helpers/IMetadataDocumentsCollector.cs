using System;
using System.Collections.Generic;
using Configurator.Base.Device;
using Configurator.Shared.Models.RegexValidations;
using MetadataGenerator.BaseExtension;
using MetadataGenerator.Dialogs;
using MetadataGenerator.Hardware;
using MetadataGenerator.Models;
using MetadataGenerator.Presets;

namespace MetadataGenerator.Helpers;

/// <summary>
/// Gives access to the loaded configuration documents for each device family.
/// </summary>
public interface IMetadataDocumentsCollector
{
    /// <summary>
    /// Provides list of all hardware versions/types available on server side
    /// </summary>
    HardwareInfo GetHardwareInfo();

    /// <summary>
    /// Provides convenient API for working with all configurations. To use certain document it has to be mentioned
    /// in <see cref="MetadataDocumentsCollector.Collect{T}"/> method and data has to be properly defined
    /// on place identified in the method.
    /// </summary>
    /// <typeparam name="T">Requested document type define in <see cref="MetadataDocumentsCollector.Collect{T}"/></typeparam>
    /// <returns>Requested document</returns>
    T GetDocument<T>(DeviceFamily deviceFamily, bool deepClone = true);

    /// <summary>
    /// Device type/hardware version may contain sub-type eg. 671-1, 671-18, 650-2. This method separates base hardware
    /// type 671 or 650 and sub-type. If sub-type exists then one additional level is added to the hierarchy <see cref="HardwareExtensions.SubDeviceTypes"/>.
    /// In all other cases the root node is built only from board type and patch eg. 290-0, 118-3, etc
    /// </summary>
    DeviceFamily GetDeviceFamily(string hardwareVersion);

    /// <summary>
    /// Device type/hardware version may contain sub-type eg. 671-1, 671-18, 650-2. This method separates base hardware
    /// type 671 or 650 and sub-type. If sub-type exists then one additional level is added
    /// to the hierarchy <see cref="FamilyDefinition.SubDeviceTypes"/>.
    /// In all other cases the root node is built only from board type and patch eg. 290-0, 118-3, etc
    /// </summary>
    DeviceFamily GetDeviceFamilyWithoutFilter(string hardwareVersion);

    /// <summary>
    /// Returns available configuration device family names from <see cref="HardwareInfo.Families"/> loaded from ConfigRoot
    /// Device family is mention in file folerer -> device-family/file-name.xml
    /// </summary>
    IEnumerable<DeviceFamily> GetAvailableConfigurationDeviceFamilies();

    /// <summary>
    /// Provides information if the spec documents are available or will be returned empty in case they are not
    /// </summary>
    bool IsSpecAvailable(int specId);
    /// <summary>
    /// The spec documents for one family and spec id, limited to the given licence keys.
    /// </summary>
    SpecDocuments GetSpec(DeviceFamily deviceFamily, int specId, IEnumerable<Guid> availableSpecKeys);

    /// <summary>
    /// Provides list of <see cref="Preset"/>s from data from hardware
    /// </summary>
    List<Preset> GetPresets(DeviceFamily deviceFamily);

    /// <summary>
    /// Provides <see cref="MetadataGenerator.BaseExtension.Software"/> which can be found at the hardware section
    /// </summary>
    List<Software> GetSoftwaresForHardware(Configurator.Shared.Hardware.HardwareVersionType deviceType); 
    /// <summary>
    /// Resolves which base version the given hardware version is built on inside the family.
    /// </summary>
    string GetBaseOfVersion(DeviceFamily deviceFamily, string hardwareVersion);
    
    /// <summary>
    /// Provides list of hardware attributes
    /// </summary>
    List<string> GetHardwareAttributes(DeviceFamily deviceFamily, string hardwareVersion);

    /// <summary>
    /// Provides all validations for each device family in dictionary
    /// <br />
    /// key: device family
    /// <br />
    /// value: validation
    /// </summary>
    IDictionary<DeviceFamily, ValidationsModel> GetAllValidationModels();

    /// <summary>
    /// Will reset all documents in the <see cref="MetadataDocumentsCollector.Documents"/> in
    /// <see cref="MetadataDocumentsCollector"/> to pass to next device family
    /// </summary>
    void ResetCollectorData();
}
