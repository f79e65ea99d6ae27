/*
 * Serves Bluetooth data for a stored configuration. It loads the configuration's layout, finds a
 * named custom table or the first Bluetooth view, and refreshes it with current parameter values
 * before returning it. Presets are lists of cells addressed by row and column index. They are read
 * from XML files in a settings-provided presets folder and from the metadata collector for a
 * device family, and saved to that folder as XML after an AutoMapper conversion. Applying a preset
 * overwrites matching table cells in place, while saving one records values only for cells whose
 * parameter id appears in the supplied parameters.
 */
using AutoMapper;
using Configurator.Base.Device;
using Configurator.Core.LayoutModification;
using Configurator.Core.Services;
using Configurator.Data;
using Configurator.LayoutModels.Bluetooth;
using Configurator.LayoutModels.CustomTable;
using Configurator.LayoutModels.Enums;
using Configurator.LayoutModels.Extensions;
using Configurator.ParameterEditor.Parameters.Bluetooth.Sensors;
using Configurator.Shared.Configuration;
using Configurator.Shared.Helpers;
using Configurator.Shared.Models.Enums;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Models.LayoutModel.Presets;
using Configurator.Shared.Web;
using Localization;
using MetadataGenerator.Helpers;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Configurator.StaticResources;

namespace Configurator.Core.Helpers.Bluetooth;

public class BluetoothLayout : IBluetoothLayout
{
    private static readonly ILogger Log = LogManager.GetCurrentClassLogger();
    private readonly IMapper _mapper;
    private readonly IMetadataDocumentsCollector _collector;
    private readonly IDataService _dataService;
    private readonly IXmlHelper _xmlHelper;
    private readonly IComponentsUpdater _componentsUpdater;
    private readonly IConfigurationTranslatorFactory _configurationTranslatorFactory;
    private readonly SettingsService _settingsService;
    /// <summary>
    /// Read once from configuration at construction; GetPresetList uses it to decide whether
    /// presets are offered at all.
    /// </summary>
    private readonly bool _isDesktopApplication;

    public BluetoothLayout(
        IMapper mapper,
        IMetadataDocumentsCollector collector,
        IDataService dataService,
        IXmlHelper xmlHelper,
        IComponentsUpdater componentsUpdater,
        IConfigurationTranslatorFactory configurationTranslatorFactory,
        BasicDralavoConfiguration basicDralavoConfiguration,
        SettingsService settingsService)
    {
        _mapper = mapper;
        _collector = collector;
        _dataService = dataService;
        _xmlHelper = xmlHelper;
        _componentsUpdater = componentsUpdater;
        _configurationTranslatorFactory = configurationTranslatorFactory;
        _isDesktopApplication = basicDralavoConfiguration.IsDesktopApplication;
        _settingsService = settingsService;
    }

    public async Task<Result<List<string>>> GetPresetList(DeviceFamily deviceFamily)
    {
        // Outside the desktop application the list is empty but reported as success, not as the
        // missing-preset failure below.
        if (!_isDesktopApplication)
        {
            return Result.Ok(new List<string>());
        }

        // Folder presets come first, followed by collector presets. Extensions are stripped, so a
        // file loaded as "Default.xml" is listed as "Default"; duplicate names are kept.
        var presetNames = (await GetMappedPresetsAsync(deviceFamily)).Select(x => Path.GetFileNameWithoutExtension(x.Name)).ToList();
        return presetNames.Any()
            ? Result.Ok(presetNames)
            : Result.Fail<List<string>>(Resources.UnableToFindPreset);
    }

    /// <summary>
    /// Gets named table with bluetooth components.
    /// </summary>
    /// <param name="configurationId">The configuration identifier.</param>
    /// <param name="presetName">The preset name.</param>
    /// <param name="tableName">The table name.</param>
    /// <returns></returns>
    public async Task<Result<CustomTable>> GetBluetoothTableByPresetNameAsync(int configurationId, string presetName, string tableName)
    {
        var tableResult = await GetSelectedTable(configurationId, tableName);
        if (tableResult.IsFailure)
        {
            return Result.Fail<CustomTable>(tableResult.Error);
        }

        // A configuration opened without a device has only its own hardware version.
        var deviceFamily = _collector.GetDeviceFamily(tableResult.Value.layout.DeviceHardwareVersion ?? tableResult.Value.layout.HwVersion);
        // Folder presets are named by file name including the extension, so a bare name such as
        // "Default" becomes "Default.xml" before matching. The check ignores case, so "A.XML" is
        // left as it is. A null or empty name is passed on unchanged.
        if (!string.IsNullOrEmpty(presetName) && Path.GetExtension(presetName).ToLower() != ".xml")
        {
            presetName += ".xml";
        }
        // If no preset matches the name, the refreshed table comes back unchanged as a success.
        return await GetBluetoothTableWithAppliedPresetAsync(deviceFamily, presetName, tableResult.Value.table);
    }

    /// <summary>
    /// Gets bluetooth devices list.
    /// </summary>
    /// <param name="configurationId">The configuration identifier.</param>
    /// <returns></returns>
    public async Task<Result<List<BluetoothDevice>>> GetBluetoothDevices(int configurationId)
    {
        var result = await GetBluetoothView(configurationId);
        if (result.IsFailure || result.Value?.BluetoothDevices is null)
        {
            return Result.Fail<List<BluetoothDevice>>(result.Error);
        }

        return Result.Ok(result.Value.BluetoothDevices);
    }

    /// <summary>
    /// Gets bluetooth modal by name.
    /// </summary>
    /// <param name="configurationId">The configuration identifier.</param>
    /// <param name="modalName">Name of the modal.</param>
    /// <param name="edit">Whether we plan to edit the modal.</param>
    /// <returns></returns>
    public async Task<Result<BluetoothModal>> GetBluetoothModalByName(int configurationId, string modalName, bool edit)
    {
        var getResult = await GetBluetoothView(configurationId);
        if (getResult.IsFailure)
        {
            return Result.Fail<BluetoothModal>(getResult.Error);
        }

        // Takes the first modal with an exact, case-sensitive name match. The corrections and
        // EditMode below are made on that same object.
        var sourceModal = getResult.Value.BluetoothModals
            .Find(x => x.Name == modalName);
        if (sourceModal is null)
        {
            return Result.Fail<BluetoothModal>(Resources.BluetoothModalNotFound);
        }

        // Only modals named after an iBeacon or Eddystone entry in the public sensors table are
        // affected. Their list values have dashes replaced by colons, so "AA-BB-CC" becomes
        // "AA:BB:CC".
        CorrectIBeaconEdystoneListValues(sourceModal);
        sourceModal.EditMode = edit;
        return Result.Ok(sourceModal);
    }

    public async Task<Result<BluetoothView>> GetBluetoothView(int configurationId)
    {
        // Parameter contexts are fetched before the layout check because the refresh step below
        // needs them.
        var parameterContexts = await _dataService.GetParameterContextsAsync(configurationId);
        var layout = await _dataService.GetLayoutAsync(configurationId);
        if (layout == null)
        {
            return Result.Fail<BluetoothView>(string.Format(Resources.ConfigurationNotFoundFmt1, configurationId));
        }

        // Only the first BluetoothView found in the layout is used.
        var bluetoothView = layout
            .FindAllElements<BluetoothView>()
            .FirstOrDefault();
        if (bluetoothView == null)
        {
            return Result.Fail<BluetoothView>(Resources.TableNameNotFound);
        }

        // The translator is chosen by the layout's device family and writes the latest parameter
        // values into the view, so callers see current values rather than those stored in the
        // layout.
        var translator = _configurationTranslatorFactory.GetConfigurationTranslator(layout.DeviceFamily);
        _componentsUpdater.UpdateLayoutElementWithLatestValues(bluetoothView, parameterContexts, translator);
        return Result.Ok(bluetoothView);
    }

    private static void CorrectIBeaconEdystoneListValues(BluetoothModal modal)
    {
        // Returns early unless the modal name is in the public sensors table with type IBeacon or
        // Eddystone.
        if (!BluetoothSensorsTable.PublicSensorsTable.TryGetValue(modal.Name, out var bannedMac) ||
            (bannedMac.Type != BluetoothSensorType.IBeacon &&
             bannedMac.Type != BluetoothSensorType.Eddystone))
        {
            return;
        }

        // Only the first list configuration inside the modal is corrected.
        var listConfiguration = modal
            .FindAllElements<LayoutModels.List.ListConfiguration>()
            .FirstOrDefault();
        if (listConfiguration == null)
        {
            return;
        }

        foreach (var item in listConfiguration.Items)
        {
            item.Value = item.Value.Replace("-", ":");
        }
    }

    public async Task<Result> SavePreset(List<ParameterObject> parametersWithValues, int configurationId, string presetName, string tableName)
    {
        var getTableResult = await GetSelectedTable(configurationId, tableName);
        if (getTableResult.IsFailure)
        {
            return Result.Fail(getTableResult.Error);
        }

        // GetPresetPath creates the presets folder if it is absent and appends ".xml" to the given
        // name.
        var presetPath = await GetPresetPath(presetName);
        // Cells are taken from the refreshed table, then converted to the metadata preset type for
        // serialization. If that conversion throws, an empty metadata preset is what gets written.
        var preset = CreatePresetFromParametersSet(getTableResult.Value.table, parametersWithValues);
        var metaPreset = GetReversedMappedPreset(preset);
        _xmlHelper.XmlSerialize(metaPreset, presetPath, true, false);
        return Result.Ok();
    }

    private async Task<string> GetPresetPath(string presetName)
    {
        var presetsPath = await _settingsService.GetLogPathAsync(PathType.Presets);
        if (!Directory.Exists(presetsPath))
        {
            Directory.CreateDirectory(presetsPath);
        }

        return Path.Combine(presetsPath, presetName + ".xml");
    }

    /// <summary>
    /// Performs the same load-and-refresh as GetBluetoothView but picks a custom table by name. It
    /// also returns the layout so callers can read its hardware version.
    /// </summary>
    private async Task<Result<(CustomTable table, Layout layout)>> GetSelectedTable(int configurationId, string tableName)
    {
        var parameterContexts = await _dataService.GetParameterContextsAsync(configurationId);
        var layout = await _dataService.GetLayoutAsync(configurationId);
        if (layout == null)
        {
            return Result.Fail<(CustomTable table, Layout layout)>(string.Format(Resources.ConfigurationNotFoundFmt1, configurationId));
        }

        // The first custom table whose name matches exactly is used.
        var table = layout
            .FindAllElements<CustomTable>()
            .FirstOrDefault(x => x.Name == tableName);

        if (table == null)
        {
            return Result.Fail<(CustomTable, Layout)>(Resources.TableNameNotFound);
        }

        var translator = _configurationTranslatorFactory.GetConfigurationTranslator(layout.DeviceFamily);
        _componentsUpdater.UpdateLayoutElementWithLatestValues(table, parameterContexts, translator);

        return Result.Ok((table, layout));
    }

    private async Task<Result<CustomTable>> GetBluetoothTableWithAppliedPresetAsync(DeviceFamily deviceFamily, string presetName, CustomTable sourceTable)
    {
        var presets = await GetMappedPresetsAsync(deviceFamily);
        // Find returns the first match, and folder presets are listed before collector presets, so
        // a folder file shadows a collector preset of the same name.
        var selectedPreset = presets.Find(x => x.Name == presetName);
        if (selectedPreset is null)
        {
            return Result.Ok(sourceTable);
        }

        ApplySelectedPresetForBluetoothTable(selectedPreset, sourceTable);

        return Result.Ok(sourceTable);
    }

    /// <summary>
    /// The preset Id is fixed at 1. Each cell's Row and Column are the row's position in the table
    /// and the component's position in that row. For example, a value for the third component of
    /// the second row is stored as Row 1, Column 2.
    /// </summary>
    private static Preset CreatePresetFromParametersSet(CustomTable sourceTable, List<ParameterObject> parametersWithValues)
    {
        var preset = new Preset
        {
            Cells = new List<Cell>(),
            Id = 1
        };

        foreach (var sourceRow in sourceTable.Rows)
        {
            foreach (var cell in sourceRow.Components)
            {
                // If several parameters share an id, the first one supplies the value; components
                // with no matching parameter are left out of the preset.
                var currentParameter = parametersWithValues.Find(p => p.Id == cell.ParameterId);
                if (currentParameter != null)
                {
                    var intermediateCell = new Cell
                    {
                        Row = sourceTable.Rows.IndexOf(sourceRow),
                        Column = sourceRow.Components.IndexOf(cell),
                        Value = currentParameter.Value
                    };
                    preset.Cells.Add(intermediateCell);
                }
            }
        }

        return preset;
    }

    /// <summary>
    /// Cells whose row or column is out of range are skipped through ElementAtOrDefault. For
    /// example, a preset cell at row 5 is ignored on a three-row table.
    /// </summary>
    private static void ApplySelectedPresetForBluetoothTable(Preset presetToLoad, CustomTable sourceTable)
    {
        foreach (var cellFromPreset in presetToLoad.Cells)
        {
            var row = sourceTable.Rows.ElementAtOrDefault(cellFromPreset.Row);
            if (row is null)
            {
                continue;
            }

            var component = row.Components.ElementAtOrDefault(cellFromPreset.Column);
            if (component is not null)
            {
                component.ParameterValue = cellFromPreset.Value;
            }
        }
    }

    /// <summary>
    /// XML files that fail to deserialize are skipped. Each loaded preset is named by its file name
    /// with extension, which is the form GetBluetoothTableByPresetNameAsync matches against.
    /// </summary>
    private async Task<List<Preset>> GetMappedPresetsAsync(DeviceFamily deviceFamily)
    {
        var mappedPresets = new List<Preset>();
        var presetsPath = await _settingsService.GetLogPathAsync(PathType.Presets);

        if (Directory.Exists(presetsPath))
        {
            foreach (var file in Directory.GetFiles(presetsPath, "*.xml"))
            {
                var deserializationResult = _xmlHelper.DeserializeFromFile<MetadataGenerator.Presets.Preset>(file);
                if (deserializationResult.IsFailure)
                {
                    continue;
                }

                deserializationResult.Value.Name = Path.GetFileName(file);
                mappedPresets.Add(_mapper.Map<Preset>(deserializationResult.Value));
            }
        }

        // A mapping exception ends this loop and is logged. Presets mapped before it stay in the
        // list.
        var presets = _collector.GetPresets(deviceFamily);
        try
        {
            foreach (var preset in presets)
            {
                mappedPresets.Add(_mapper.Map<Preset>(preset));
            }
        }
        catch (Exception ex)
        {
            Log.Error($"Error while mapping: {ex}");
        }

        return mappedPresets;
    }

    /// <summary>
    /// Falls back to a new, empty metadata preset when mapping throws, so the caller still receives
    /// an object to serialize.
    /// </summary>
    private MetadataGenerator.Presets.Preset GetReversedMappedPreset(Preset preset)
    {
        var metaPreset = new MetadataGenerator.Presets.Preset();
        try
        {
            metaPreset = _mapper.Map<MetadataGenerator.Presets.Preset>(preset);
        }
        catch (Exception ex)
        {
            Log.Error($"Error while mapping: {ex}");
        }

        return metaPreset;
    }
}
