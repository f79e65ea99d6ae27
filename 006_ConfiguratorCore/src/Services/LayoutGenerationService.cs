/*
 * Turns a device configuration into a ready-to-use layout from one of three sources: an uploaded
 * configuration file, a request naming hardware version and spec, or the parameter responses read
 * from a connected device. All three feed the same private pipeline, which fetches a layout,
 * translates it for its device family, builds the dependency tree, packs the result into a
 * GeneratedLayout and stores it as a DeviceConfiguration whose database id is written back.
 * Several steps read the moderator's current parameter context, so they rely on
 * BuildAndUpdateDependencyTree having run earlier in the same pipeline.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Configurator.Core.Configuration;
using Configurator.Core.DependencyTreeContext;
using Configurator.Core.Helpers;
using Configurator.Core.LayoutModification;
using Configurator.Core.Models;
using Configurator.Core.Providers;
using Configurator.Data;
using Configurator.LayoutModels.Localization;
using Configurator.LayoutServices;
using Configurator.ParameterEditor;
using Configurator.ParameterEditor.ExtensionMethods;
using Configurator.ParameterEditor.Models;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.ParameterEditor.Models.Response;
using Configurator.Shared.Configuration;
using Configurator.Shared.Configuration.ConfigurationInfo;
using Configurator.Shared.Conventions;
using Configurator.Shared.Device;
using Configurator.Shared.Interfaces;
using Configurator.Shared.Models;
using Configurator.Shared.Models.ApiRequest;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Models.Settings;
using Configurator.Shared.Monitoring;
using Configurator.Shared.Web;
using EnsureThat;
using Localization;
using Localization.Client;
using LayoutModel = Configurator.Shared.Models.LayoutModel;
using Parameter = Configurator.Shared.Web.ParameterObject;
using FileOptions = Configurator.Core.Models.FileOptions;


namespace Configurator.Core.Services
{
    public class LayoutGenerationService
    {
        private readonly IComponentsUpdater _componentsUpdater;
        private readonly IDeviceGuideCreator _deviceGuideCreator;
        private readonly ISearchPathCreator _searchPathCreator;
        private readonly IRequestMonitor _monitor;
        private readonly IOpenConfiguration _openConfiguration;
        private readonly IDtModerator _dtModerator;
        private readonly IDataService _dataService;
        private readonly CachingLayoutProvider _layoutProvider;
        private readonly ConfigurationsInfo _configurationsInfo;
        private readonly IConfigurationTranslatorFactory _configurationTranslatorFactory;
        /// <summary>
        /// One static logger is shared by every instance of the service.
        /// </summary>
        private static readonly NLog.ILogger Log = NLog.LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// The constructor only stores its dependencies without null checks, so a missing
        /// dependency surfaces only when a method first uses it.
        /// </summary>
        public LayoutGenerationService(IOpenConfiguration openConfiguration, IDtModerator dtModerator, IRequestMonitor monitor, 
            IDataService dataService, IComponentsUpdater componentsUpdater, IDeviceGuideCreator deviceGuideCreator, ISearchPathCreator searchPathCreator,
            CachingLayoutProvider layoutProvider, ConfigurationsInfo configurationsInfo, IConfigurationTranslatorFactory configurationTranslatorFactory)
        {
            _componentsUpdater = componentsUpdater;
            _deviceGuideCreator = deviceGuideCreator;
            _searchPathCreator = searchPathCreator;
            _openConfiguration = openConfiguration;
            _dtModerator = dtModerator;
            _monitor = monitor;
            _dataService = dataService;
            _layoutProvider = layoutProvider;
            _configurationsInfo = configurationsInfo;
            _configurationTranslatorFactory = configurationTranslatorFactory;
        }

        /// <summary>
        /// Hardware version, spec id and version come from the parsed file, not from the caller.
        /// This is the only entry point that sets failIfUnsupported, so only file loads are
        /// rejected when the layout's support status is not Ok. fotaFileId defaults to 0 when the
        /// file is not linked to one.
        /// </summary>
        public async Task<Result<GeneratedLayout>> LoadLayoutFromConfigurationStream(Stream configurationStream, string fileName, bool returnWithParameters, int fotaFileId = 0)
        {
            Log.Info($"{nameof(LoadLayoutFromConfigurationStream)} fileName=`{fileName}`, fotaFileId={fotaFileId}.");
            var parseConfigurationResult = _openConfiguration.GetConfiguration(configurationStream, fileName);

            // A parse failure returns the parser's error unchanged, and no layout is fetched.
            if (parseConfigurationResult.IsFailure)
            {
                return Result.Fail<GeneratedLayout>(parseConfigurationResult.Error);
            }

            var configurationFileObject = parseConfigurationResult.Value;
            var options = new ConfigurationOptions(configurationFileObject.HwVersion, configurationFileObject.SpecId, configurationFileObject.Version);
            var fileOptions = new FileOptions(fileName, fotaFileId);
            // No device options are passed, so the layout lookup sees no online device and
            // requests it as downloaded.
            return await CreateDeviceConfigurationAsync(options, returnWithParameters, configurationFileObject.ParameterObjects, fileOptions: fileOptions, failIfUnsupported: true);
        }

        public async Task<Result<GeneratedLayout>> CreateLayoutByConfigurationRequest(LoadConfigurationRequest request, CurrentDevice onlineDevice = null)
        {
            Log.Info($"{nameof(CreateLayoutByConfigurationRequest)} {request}.");
            // Unlike the file path, no configuration version is given here.
            var options = new ConfigurationOptions(request.HardwareVersion, request.SpecId);
            var deviceOptions = new DeviceOptions(onlineDevice);
            // No parameter list is passed, so the tree is built without supplied values. The
            // request's ReturnWithParameters flag decides whether parameters and translations are
            // added to the result.
            return await CreateDeviceConfigurationAsync(options, request.ReturnWithParameters, deviceOptions: deviceOptions);
        }

        public async Task<Result<GeneratedLayout>> CreateLayoutByParameterResponsesFromDevice(CurrentDevice currentDevice, bool returnWithParameters)
        {
            // The guard rejects a device whose ParameterResponses is null before the count in the
            // log line would dereference it. A null currentDevice fails even earlier with a
            // NullReferenceException.
            EnsureArg6.IsNotNull(currentDevice.ParameterResponses);

            Log.Info($"{nameof(CreateLayoutByParameterResponsesFromDevice)} number of params from device: {currentDevice.ParameterResponses.Count}.");

            var parameters = new List<Parameter>();

            // Response keys are parameter ids as strings. A key that does not parse as an int is
            // dropped without a warning. For example, "101" with value "5" becomes Id 101 and
            // Value "5", while "abc" is skipped.
            foreach (var item in currentDevice.ParameterResponses)
            {
                if (int.TryParse(item.Key, out var id))
                {
                    parameters.Add(new Parameter
                    {
                        Id = id,
                        Value = item.Value
                    });
                }
            }

            // The device's firmware and hardware feature bits travel with the device in
            // DeviceOptions, so the layout lookup can take them into account.
            var onlineFeatureBits = currentDevice.FwHwFeatures.GetFeatures();
            var configOptions = new ConfigurationOptions(currentDevice.HardwareVersion, currentDevice.SpecId, currentDevice.ConfigurationVersion.ToString());
            var deviceOptions = new DeviceOptions(currentDevice, onlineFeatureBits);
            return await CreateDeviceConfigurationAsync(configOptions, returnWithParameters, parameters, deviceOptions);
        }

        /// <summary>
        /// This is the shared pipeline: fetch the layout, optionally reject unsupported ones,
        /// translate, build the tree, build the result, then save. Any failure before saving
        /// returns early, so nothing is stored for a failed generation.
        /// </summary>
        private async Task<Result<GeneratedLayout>> CreateDeviceConfigurationAsync(ConfigurationOptions configurationOptions, bool returnWithParameters, List<Parameter> parameterObjects = null, DeviceOptions deviceOptions = null, FileOptions fileOptions = null, bool failIfUnsupported = false)
        {
            // isDownloaded is true whenever there is no online device, including when
            // deviceOptions itself is null.
            var layoutResult = await _layoutProvider.GetLayoutAsync(configurationOptions, deviceOptions, isDownloaded: deviceOptions?.OnlineDevice == null);

            if (layoutResult.IsFailure)
            {
                return Result.Fail<GeneratedLayout>(layoutResult.Error);
            }

            var layout = layoutResult.Value;

            // When failIfUnsupported is false, an unsupported layout still goes through
            // generation, and the result only carries IsConfigurationSupported set to false.
            if (failIfUnsupported && layout.IsConfigurationSupported != ConfigurationSupport.Ok)
            {
                switch (layout.IsConfigurationSupported)
                {
                    case ConfigurationSupport.NotSupportedFirmwareVersion:
                        // The firmware message is filled with the minimum configurable firmware
                        // version for the layout's device family.
                        var version = _configurationsInfo.GetMinConfigurableFirmwareVersion(layout.DeviceFamily);
                        return Result.Fail<GeneratedLayout>(string.Format(StaticResources.Resources.ConfigurationFileFwVersionNotSupportedFormat, version));
                    case ConfigurationSupport.NotSupportedSpec:
                        return Result.Fail<GeneratedLayout>(StaticResources.Resources.ConfigurationFileSpecNotSupported);
                    default:
                        return Result.Fail<GeneratedLayout>(StaticResources.Resources.ConfigurationFileNotSupported);
                }
            }

            GeneratedLayout layoutGenerationResult;
            // The outer span covers translation, tree building and result building. On a tree
            // failure the early return leaves the using block without Complete, but the span is
            // still disposed.
            using (var monitorSpan = _monitor.StartSpan("generate_tree"))
            {
                var translator = _configurationTranslatorFactory.GetConfigurationTranslator(layout.DeviceFamily);
                // The layout and its children are translated before the tree is built. The same
                // translator is then passed on for value updates and for the translation
                // dictionaries.
                layout.TranslateWithChildren(translator);
                var dependencyTreeResult = await GenerateDependencyTree(layout, translator, parameterObjects, deviceOptions?.OnlineDevice);

                if (dependencyTreeResult.IsFailure)
                {
                    return Result.Fail<GeneratedLayout>(dependencyTreeResult.Error);
                }

                using (var resultMonitorSpan = _monitor.StartSpan("get_layout_generation_result"))
                {
                    layoutGenerationResult = GetLayoutGenerationResultFromLayout(layout, dependencyTreeResult.Value, deviceOptions, fileOptions, translator, returnWithParameters);
                    resultMonitorSpan.Complete();
                }

                monitorSpan.Complete();
            }

            // Saving happens outside the monitoring spans and assigns layoutGenerationResult.Id,
            // so the returned result carries the stored configuration's id.
            await SaveConfigurationAsync(layoutGenerationResult, fileOptions);

            return Result.Ok(layoutGenerationResult);
        }

        /// <summary>
        /// The order is: build the tree from the parameters, load the settings-based parameter
        /// filter, push the moderator's latest values into the layout elements, then merge the
        /// filter response into the build response. The finally block disposes the span even when a
        /// step throws; CompleteWith is reached only on success.
        /// </summary>
        private async Task<Result<DtResponse>> GenerateDependencyTree(LayoutModel.Layout layout, IConfigurationTranslator translator, ICollection<Parameter> parameters = null, CurrentDevice onlineDevice = null)
        {
            var monitorSpan = _monitor.StartSpan("build_dependency_tree");
            try
            {
                var buildResult = _dtModerator.BuildAndUpdateDependencyTree(layout, parameters, onlineDevice);
                var deviceSettingsFilter = await LoadDeviceSettingsFilter(layout, onlineDevice);
                // This runs after LoadDeviceSettingsFilter, so values it applied silently are
                // already in the parameter context that is copied into the layout.
                _componentsUpdater.UpdateLayoutElementWithLatestValues(layout, _dtModerator.GetCurrentParameterContextDictionary(), translator);
                return monitorSpan.CompleteWith(Result.Ok(buildResult.Update(deviceSettingsFilter)));
            }
            finally
            {
                monitorSpan?.Dispose();
            }            
        }

        /// <summary>
        /// This returns a DtResponse to merge, or null when no extra values apply. Stored settings
        /// are keyed by hardware version, spec id and whether the device is online.
        /// </summary>
        private async Task<DtResponse> LoadDeviceSettingsFilter(LayoutModel.Layout layout, CurrentDevice onlineDevice)
        { 
            var online = onlineDevice != null;
            // For an online device, the connected device's hardware version is used instead of the
            // layout's.
            var hardwareVersion = online ? onlineDevice.HardwareVersion : layout.HwVersion;
            DeviceSettings deviceSettings = await _dataService.GetDeviceSettingsAsync(hardwareVersion, layout.SpecId, online);
            // On first use for this key, a default settings record is created and persisted, so
            // later calls find it.
            if (deviceSettings == null)
            {
                deviceSettings = new DeviceSettings(hardwareVersion, layout.SpecId, online);
                await _dataService.SetDeviceSettingsAsync(deviceSettings);
            }

            // Skip keyword parameters
            var parametersToSkip = new List<int> { layout.Keyword, layout.RecoveryKeyword };

            // A device whose configuration was reset gets no stored or default values. This check
            // comes after the settings record is ensured, so the record still exists.
            if (online && onlineDevice.ConfigurationWasReset)
            {
                return null;
            }
            
            // When settings point to a saved configuration file, its parameters are applied
            // silently without the keyword and recovery keyword ids. This keeps those two values
            // from being overwritten.
            if (deviceSettings.LoadStatus == DeviceSettings.ParametersLoadSetting.FromConfig)
            {
                var parametersResult = _openConfiguration.GetParameters(deviceSettings.Path);
                if (parametersResult.IsSuccess)
                {
                    var parameterObjects = parametersResult.Value.Where(parameter => !parametersToSkip.Contains(parameter.Id));
                    var parametersResponse = _dtModerator.UpdateParametersSilently(parameterObjects);
                    return parametersResponse.Value;
                }

                // If the file cannot be read, the setting is downgraded and persisted: an online
                // device moves to FromDevice and an offline one to FromDefault. Neither matches
                // the next check, so this call returns null. For example, an online device with a
                // missing file saves FromDevice and returns null.
                var loadType = online ? DeviceSettings.ParametersLoadSetting.FromDevice : DeviceSettings.ParametersLoadSetting.FromDefault;
                
                Log.Error("Failed to load configuration from file {ConfigPath}. Will fallback to default ({LoadType})", deviceSettings.Path, loadType);
                
                deviceSettings.LoadStatus = loadType;
                await _dataService.SetDeviceSettingsAsync(deviceSettings);
            }

            // Default values are applied only to online devices. An offline FromDefault setting
            // returns null, and the layout keeps its own values.
            if (deviceSettings.LoadStatus == DeviceSettings.ParametersLoadSetting.FromDefault && online)
            {
                // Default loading also skips the keyword and recovery keyword parameters.
                var defaultParametersResponse = _dtModerator.LoadDefaultValues(parametersToSkip);
                return defaultParametersResponse;
            }

            return null;
        }

        /// <summary>
        /// This stores the layout, a device guide and the current parameter context as one
        /// configuration record. The inserted id is then written to both the result and its layout.
        /// </summary>
        private async Task SaveConfigurationAsync(GeneratedLayout layoutGenerationResult, FileOptions fileOptions = null)
        {
            // The result and its Layout must be non-null, because both are dereferenced to build
            // the record.
            EnsureArg6.IsNotNull(layoutGenerationResult);
            EnsureArg6.IsNotNull(layoutGenerationResult.Layout);
            using var monitorSpan = _monitor.StartSpan("save_layout_to_DB");
            var parameters = _dtModerator.GetCurrentParameterContextDictionary();
            var configuration = new DeviceConfiguration
            {
                Layout = layoutGenerationResult.Layout,
                DeviceGuide = _deviceGuideCreator.Create(layoutGenerationResult.Layout, parameters, _searchPathCreator),
                Properties = parameters,
                FileName = fileOptions?.FileName,
                FotaFileId = fileOptions?.FotaFileId ?? 0
            };

            layoutGenerationResult.Id = await _dataService.InsertDeviceConfigurationAsync(configuration);
            layoutGenerationResult.Layout.ConfigurationId = layoutGenerationResult.Id;
            monitorSpan.Complete();
        }

        /// <summary>
        /// This copies the layout's identity fields into the result and adds the tree's warnings
        /// and visibilities, alerts and banners. Parameters and translations are added only when
        /// addParameters is true.
        /// </summary>
        private GeneratedLayout GetLayoutGenerationResultFromLayout(LayoutModel.Layout layout, DtResponse dtResponse, DeviceOptions deviceOptions,
            FileOptions fileOptions, IConfigurationTranslator translator, bool addParameters)
        {
            var result = new GeneratedLayout
            {
                SpecId = layout.SpecId,
                FmType = layout.FmType,
                HwVersion = layout.HwVersion,
                Version = layout.Version,
                Title = layout.Title,
                Warnings = dtResponse.Warnings,
                DeviceFamily = layout.DeviceFamily,
                DeviceStatusWindow = layout.DeviceStatusWindow,
            };

            result.InitialValues = new InitialGeneratedValues { 
                Visibilities = dtResponse.Visibilities,
                BindableLists = InitialListValueGenerator.Generate(layout)
            };
            // Menu items are reduced to their localization key and name.
            result.MenuItems = layout.MenuItems.Select(menuItem => new TranslatableName(menuItem.LocalizationKey, menuItem.Name)).ToList();
            result.Layout = layout;
            result.Imei = deviceOptions?.OnlineDevice?.Imei;
            // Comparing with true turns a missing device or a null flag into false.
            result.SupportsLvcanFileUpload = deviceOptions?.OnlineDevice?.SupportsLvcanFileUpload == true;
            result.FileName = fileOptions?.FileName;
            result.FotaFileId = fileOptions?.FotaFileId ?? 0;
            // The support enum is reduced to a bool: only ConfigurationSupport.Ok counts as
            // supported.
            result.IsConfigurationSupported = layout.IsConfigurationSupported == ConfigurationSupport.Ok;
            result.Alerts = LayoutAlertGenerator.Generate(layout, _configurationsInfo, deviceOptions?.OnlineDevice);
            result.ParameterSaveBanners = BannerGenerator.GetParameterSavingBanners(layout.DeviceFamily);

            if (addParameters)
            {
                AddParameterDictionaryToLayout(result, layout, translator);
            }

            return result;
        }

        /// <summary>
        /// The translator is cast to ConfigurationTranslator to read its dictionaries, so any other
        /// IConfigurationTranslator implementation throws InvalidCastException here.
        /// </summary>
        private void AddParameterDictionaryToLayout(GeneratedLayout generatedLayout, LayoutModel.Layout layout, IConfigurationTranslator translator)
        {
            var currentParameters = _dtModerator.GetCurrentParameterContextDictionary();
            generatedLayout.Translations = ToLanguageDictionaryDto(((ConfigurationTranslator)translator).GetDictionaries());
            generatedLayout.Parameters = currentParameters;
            // Only frames with a non-empty VisibilityDependOnId are included, because only those
            // have visibility rules. The keyword ids are passed along with the frame dependencies.
            generatedLayout.ParameterConfiguration = new ParameterConfiguration(layout.FindAllFrames().Where(f =>
                !string.IsNullOrEmpty(f.VisibilityDependOnId)).Select(frame => new Dependable
            {
                DependenceName = frame.DependenceName,
                IsDisabled = frame.IsDisabled,
                ParameterId = frame.ParameterId,
                VisibilityFlags = frame.VisibilityFlags,
                DependsOnList = frame.DependsOnList,
                DisableOnValues = frame.DisableOnValues,
                VisibilityDependOn = frame.VisibilityDependOn,
                InvisibilityDependOnValues = frame.InvisibilityDependOnValues,
                NotEmptyDependentItems = frame.NotEmptyDependentItems,
                VisibilityDependOnId = frame.VisibilityDependOnId,
                VisibilityDependOnMask = frame.VisibilityDependOnMask,
                VisibilityDependOnValues = frame.VisibilityDependOnValues,
                VisibilityDependOnIdDelta = frame.VisibilityDependOnIdDelta,
            }), layout.Keyword, layout.RecoveryKeyword);
        }

        /// <summary>
        /// Each dictionary is keyed by its culture's two-letter language name, so an en-US culture
        /// gives "en". Two dictionaries for the same language both stay in the list.
        /// </summary>
        private static List<LanguageDictionaryDto> ToLanguageDictionaryDto(IEnumerable<LanguageDictionary> dictionaries)
        {
            return dictionaries.Select(dic => new LanguageDictionaryDto(dic.Culture.TwoLetterISOLanguageName, dic.Dictionary))
                .ToList();
        }
    }
}
