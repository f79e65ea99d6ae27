/*
 * Builds the LayoutMetadata for a hardware and software version from the device family's
 * documents, fetched through the collector, and runs the component steps in a fixed order. The
 * steps are software filtering and item edits, then templates, collections and lists, then feature
 * and hardware-attribute filtering, then UI item parsing, an optional spec layout merge, parameter
 * filling and cleanup. A missing document or an unknown family ends the call early with a failed
 * Result. Hardware and software info and the support state are written into the layout before any
 * component work. An EOL or unsupported state returns the layout with no menu items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Configurator.Base.Device;
using Configurator.Shared.Configuration;
using Configurator.Shared.Device;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using MetadataGenerator.BaseExtension;
using MetadataGenerator.Metadata;
using NLog;
using IComponentFilter = MetadataGenerator.Helpers.IComponentFilter;
using IComponentProcessingHelper = MetadataGenerator.Helpers.IComponentProcessingHelper;
using ILayoutCleanHelper = MetadataGenerator.Helpers.ILayoutCleanHelper;
using ILayoutFillHelper = MetadataGenerator.Helpers.ILayoutFillHelper;
using IMetadataDocumentsCollector = MetadataGenerator.Helpers.IMetadataDocumentsCollector;
using IUiItemsParser = MetadataGenerator.Helpers.IUiItemsParser;

namespace MetadataGenerator
{
    public class LayoutProvider : ILayoutProvider
    {
        #region Fields

        private static readonly ILogger Log = LogManager.GetCurrentClassLogger();
        private readonly IComponentProcessingHelper _componentProcessingHelper;
        private readonly ILayoutFillHelper _layoutFillHelper;
        private readonly IComponentFilter _componentFilter;
        private readonly IMetadataDocumentsCollector _documentsCollector;
        private readonly ILayoutCleanHelper _layoutCleanHelper;
        private readonly IUiItemsParser _uiItemsParser;

        #endregion

        #region CTROR

        public LayoutProvider(IComponentProcessingHelper componentProcessingHelper,
            ILayoutFillHelper layoutFillHelper, IComponentFilter componentFilter,
            IMetadataDocumentsCollector documentsCollector, ILayoutCleanHelper layoutCleanHelper,
            IUiItemsParser uiItemsParser)
        {
            _componentProcessingHelper = componentProcessingHelper;
            _layoutFillHelper = layoutFillHelper;
            _componentFilter = componentFilter;
            _documentsCollector = documentsCollector;
            _layoutCleanHelper = layoutCleanHelper;
            _uiItemsParser = uiItemsParser;
        }

        #endregion


        #region Public methods

        /// <summary>
        /// A specId equal to the standard id skips spec loading, and resolveComponents false
        /// returns only the header info.
        /// </summary>
        public Result<LayoutMetadata> Provide(string hardwareVersion, Version softwareVersion, int specId = 1,
            IEnumerable<int> featureSet = null, bool resolveComponents = true, IEnumerable<Guid> availableSpecKeys = null)
        {
            // A null or empty hardware version fails before any document is read.
            if (string.IsNullOrEmpty(hardwareVersion))
            {
                Log.Error("HardwareVersion can not be null or empty");
                return Result.Fail<LayoutMetadata>(Resources.VersionNoNull);
            }

            var deviceFamily = _documentsCollector.GetDeviceFamily(hardwareVersion);

            if (deviceFamily == DeviceFamily.Unknown)
            {
                Log.Error($"Couldn't get device family for hardware version {hardwareVersion}");
                return Result.Fail<LayoutMetadata>(Resources.DeviceFamilyUnknown);
            }

            // Read here but used only later, by FilterComponentsByHwAttribute.
            var hardwareAttributes = _documentsCollector.GetHardwareAttributes(deviceFamily, hardwareVersion);
            // This layout object is changed in place by every later step and is returned as the
            // result value.
            var layoutMetadata = _documentsCollector.GetDocument<LayoutMetadata>(deviceFamily);

            if (layoutMetadata == null)
            {
                Log.Error($"Couldn't get {nameof(LayoutMetadata)} document for hardware version {hardwareVersion} from device family {deviceFamily}");
                return Result.Fail<LayoutMetadata>(Resources.NoLayoutMetadata);
            }

            var baseFile = _documentsCollector.GetDocument<Base.Configuration>(deviceFamily);

            if (baseFile == null)
            {
                Log.Error($"Couldn't get {nameof(Base.Configuration)} document for hardware family {hardwareVersion} from device family {deviceFamily}");
                return Result.Fail<LayoutMetadata>(Resources.NoConfiguration);
            }

            // A missing extensions document or any exception from filtering comes back as a failed
            // Result carrying the resource message.
            var softwaresResult = GetSoftwares(deviceFamily, softwareVersion);

            if (softwaresResult.IsFailure)
            {
                return Result.Fail<LayoutMetadata>(softwaresResult.Error);
            }

            var softwares = softwaresResult.Value;

            // Stays null for the standard spec, so the hardware software update gets a null spec
            // and the layout merge is skipped.
            Models.SpecDocuments spec = null;

            if (specId != (int) SpecIds.StandardSpecId)
            {
                spec = _documentsCollector.GetSpec(deviceFamily, specId, availableSpecKeys);
            }

            // LastOrDefault takes the final filtered software as the current one; with an empty
            // list it is null, and Version and Title fall back to empty strings.
            AddHardwareSoftwareInfo(layoutMetadata, deviceFamily, softwares.LastOrDefault(), hardwareVersion, baseFile,
                specId);

            // Both Eol and Unsupported switch off component resolution, whatever the caller
            // passed.
            if (layoutMetadata.IsConfigurationSupported != ConfigurationSupport.Supported)
            {
                Log.Info($"Unsupported firmware ({layoutMetadata.IsConfigurationSupported}), will not resolve components");
                resolveComponents = false;
            }

            if (!resolveComponents)
            {
                // The keywords were already read from these menu items inside
                // AddHardwareSoftwareInfo, so clearing them here does not change Keyword or
                // RecoveryKeyword.
                layoutMetadata.MenuItems = new List<MenuItem>();
                return Result.Ok(layoutMetadata);
            }

            try
            {
                // Placeholders in the components are expanded from the softwares first. The
                // software list is then adjusted for extended hardware and for the hardware with
                // the optional spec, and only then applied to the components.
                _componentFilter.ReplaceSoftwarePlaceholdersWithItems(baseFile.Components, softwares);
                _componentFilter.UpdateSoftwaresForExtendedHardware(softwares, hardwareVersion);
                _componentFilter.UpdateSoftwaresForHardware(softwares, hardwareVersion, spec?.GetSpec());
                UpdateConfigurationWithSoftwares(baseFile.Components, softwares);

                _componentProcessingHelper.AddTemplates(baseFile.Components, _documentsCollector.GetDocument<IoTemplates.IOTemplates>(deviceFamily));
                _componentProcessingHelper.AddCollectionValues(baseFile.Components, _documentsCollector.GetDocument<Collections.CollectionConfigurations>(deviceFamily));

                // Unlike the template and collection documents, a missing list document ends the
                // call with a failure, because its Configurations are needed again by
                // FillItemsInParameters below.
                var listConfigurations = _documentsCollector.GetDocument<Lists.ListConfigurations>(deviceFamily);

                if (listConfigurations == null)
                {
                    var message = $"Couldn't get {nameof(Lists.ListConfigurations)} document for hardware version {hardwareVersion} from device family {deviceFamily}";
                    Log.Error(message);
                    return Result.Fail<LayoutMetadata>(message);
                }

                _componentProcessingHelper.AddLists(baseFile.Components, listConfigurations);
                _componentFilter.RemoveNotMatchingCustomIoItems(baseFile.Components);

                // A null featureSet skips feature filtering entirely, while an empty one is still
                // passed to the helper.
                if (featureSet != null)
                {
                    _componentProcessingHelper.RemoveNotMatchingFeatures(baseFile.Components, featureSet.ToList());
                }

                _componentProcessingHelper.FilterComponentsByHwAttribute(baseFile.Components, hardwareAttributes);
                // The parsers run after all filtering, so they see only the components that
                // remain.
                _uiItemsParser.ParseUiItemsFromComponentItems(baseFile.Components);
                _uiItemsParser.ParseIoItemsFromComponentItems(baseFile.Components);
                _uiItemsParser.PrepareParameterIdItems();

                // The spec layout is merged before parameters are filled, so the merged parameters
                // also get their list items.
                if (spec != null)
                {
                    _layoutFillHelper.MergeLayouts(layoutMetadata, spec.GetLayout());
                }

                _layoutFillHelper.FillItemsInParameters(layoutMetadata, listConfigurations.Configurations);
                _layoutCleanHelper.CleanupLayout(layoutMetadata);

                return Result.Ok(layoutMetadata);
            }
            catch (FormatException e)
            {
                // Only FormatException becomes a failed Result; any other exception reaches the
                // caller.
                return Result.Fail<LayoutMetadata>(e.Message);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Each software is applied in list order as remove, then add, then modify, so later
        /// softwares act on the components as earlier ones left them.
        /// </summary>
        private void UpdateConfigurationWithSoftwares(List<Base.Component> components, List<Software> softwares)
        {
            foreach (var software in softwares)
            {
                _componentProcessingHelper.RemoveAllItems(components, software);
                _componentProcessingHelper.AddAllItems(components, software);
                _componentProcessingHelper.ModifyAllItems(components, software);
            }
        }

        /// <summary>
        /// Any exception from FilterSoftwares is reported as SoftwareVersionNotFound, whatever its
        /// cause.
        /// </summary>
        private Result<List<Software>> GetSoftwares(DeviceFamily deviceFamily, Version softwareVersion)
        {
            var baseExtension = _documentsCollector.GetDocument<BaseExtensions>(deviceFamily);

            if (baseExtension == null)
            {
                return Result.Fail<List<Software>>(Resources.BaseExtensionsDocumentNotFound);
            }

            try
            {
                var filteredSoftwares = _componentFilter.FilterSoftwares(baseExtension, softwareVersion);

                return Result.Ok(filteredSoftwares);
            }
            catch
            {
                return Result.Fail<List<Software>>(Resources.SoftwareVersionNotFound);
            }
        }

        private void AddHardwareSoftwareInfo(LayoutMetadata layoutMetadata, DeviceFamily deviceFamily, Software currentSoftware, string hardwareVersion, Base.Configuration basefile, int specId)
        {
            var hardware = _documentsCollector.GetHardwareInfo();
            // An entry matches on its own Version or on its BaseOf value, ignoring case, and the
            // first match in list order wins. HwVersion is then that entry's own Version, which
            // can differ from the requested string.
            var currentHardware = hardware.HardwareVersionTypes.FirstOrDefault(h => h.Version.Equals(hardwareVersion, StringComparison.InvariantCultureIgnoreCase) || h.BaseOf?.Equals(hardwareVersion, StringComparison.InvariantCultureIgnoreCase) == true); 

            // Keywords are read from the layout's menu items here, before Provide may replace them
            // with an empty list.
            TrySetKeywords(basefile, layoutMetadata);

            layoutMetadata.Version = currentSoftware?.Version ?? "";
            layoutMetadata.HwVersion = currentHardware?.Version ?? "";
            layoutMetadata.SpecId = specId;
            layoutMetadata.Title = currentSoftware?.Title ?? "";
            layoutMetadata.FmType = currentHardware?.FmType ?? "";
            layoutMetadata.DeviceFamily = deviceFamily;
            layoutMetadata.IsConfigurationSupported = ResolveConfigurationSupport(currentSoftware, specId);
        }

        /// <summary>
        /// Collects the password-box parameter ids from every segment, counting non-numeric ids as
        /// 0. Keyword prefers the base file's key; without one it becomes SaveKeyWord if a box uses
        /// that id, otherwise NoKeyWord.
        /// </summary>
        private static void TrySetKeywords(Base.Configuration baseFile, LayoutMetadata layoutMetadata)
        {
            var passwordBoxes = layoutMetadata.MenuItems
                .SelectMany(x => x.Frames)
                .SelectMany(f => f.Blocks)
                .SelectMany(b => b.Segments)
                .Select(s => s.PasswordBox);

            var keywords = passwordBoxes
                .Where(x => x != null)
                .Select(x => int.TryParse(x.ParameterId, out var val) ? val : 0)
                .ToHashSet();

            // try to set key according to FW value, if not provided fall back to save keyword (10)
            layoutMetadata.Keyword = baseFile?.Key?.ParameterId ?? (keywords.Contains((int)Keywords.SaveKeyWord)
                ? (int)Keywords.SaveKeyWord
                : (int)Keywords.NoKeyWord);
            // The base file's key has no effect here; only a password box using the recovery id
            // sets it.
            layoutMetadata.RecoveryKeyword = keywords.Contains((int)Keywords.RecoveryKeyWord)
                ? (int)Keywords.RecoveryKeyWord
                : (int)Keywords.NoKeyWord;
        }

        private ConfigurationSupport ResolveConfigurationSupport(Software software, int specId)
        {
            // EOL is checked first, so an EOL software reports Eol even when the spec is
            // unavailable.
            if (software?.Eol == true)
            {
                Log.Info($"Software `{software.Version}` for FW `{software.Title}` is EOL");
                return ConfigurationSupport.Eol;
            }

            // Only spec ids above the standard id are checked for availability; ids at or below it
            // count as supported.
            if (specId > (int)SpecIds.StandardSpecId && !_documentsCollector.IsSpecAvailable(specId))
            {
                Log.Info($"{specId} is not supported");
                return ConfigurationSupport.Unsupported;
            }

            return ConfigurationSupport.Supported;
        }

        #endregion
    }
}
