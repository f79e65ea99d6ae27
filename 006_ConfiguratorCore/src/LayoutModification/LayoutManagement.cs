using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Configurator.Core.Helpers;
using Configurator.Data;
using Configurator.Core.RegexValidations;
using Configurator.LayoutModels;
using Configurator.LayoutModels.CustomTable;
using Configurator.LayoutModels.Enums;
using Configurator.LayoutModels.Extensions;
using Configurator.LayoutModels.List;
using Configurator.LayoutModels.Search;
using Configurator.Shared.Interfaces;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Web;
using EnsureThat;
using Localization;
using NLog;

namespace Configurator.Core.LayoutModification
{
    public class LayoutManagement : ILayoutManagement
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        private readonly IValidationProvider _validationProvider;
        private readonly ISearchPathCreator _searchPathCreator;
        private readonly IDataService _dataService;
        private readonly IConfigurationTranslatorFactory _configurationTranslatorFactory;

        public LayoutManagement(
            IValidationProvider validationProvider,
            ISearchPathCreator searchPathCreator,
            IDataService dataService,
            IConfigurationTranslatorFactory configurationTranslatorFactory)
        {
            _configurationTranslatorFactory = EnsureArg6.IsNotNull(configurationTranslatorFactory);
            _validationProvider = EnsureArg6.IsNotNull(validationProvider);
            _searchPathCreator = EnsureArg6.IsNotNull(searchPathCreator);
            _dataService = EnsureArg6.IsNotNull(dataService);
        }

        /// <summary>
        /// Updates layout with various functions.
        /// </summary>
        /// <param name="layout"></param>
        public Task UpdateLayoutAsync(Layout layout)
        {
            // One translator is picked per device family and shared by both search-path passes.
            var translator = _configurationTranslatorFactory.GetConfigurationTranslator(layout.DeviceFamily);
            // The order matters: this step sets disabled tooltips on IoPhone components, and the
            // search-path pass that follows only covers tooltips that already exist.
            UpdateSourceBindToListRelatedComponents(layout);
            AddSearchPathForDisabledTooltips(layout, translator);
            UpdateValidateRegexes(layout, layout.DeviceFamily);
            UpdateLinkBoxesWithSearchPathObjects(layout, translator);
            HideNonePriorityForIoItems(layout);
            HideDisabledCanTypeForIoItems(layout);
            // The SMS event tables name their rows by the AVL ids set here; a layout whose hardware
            // version is not in its configuration has no firmware type to pick a table by.
            if (!string.IsNullOrWhiteSpace(layout.FmType))
                AvlIdsHelper.SetAvlIDs(layout.FmType, layout.FindAllElements<IWithAvlId>());
            AddCustomTablesToSmsEventLists(layout);
            AppendIoColumnInfo(layout);

            return Task.CompletedTask;
        }

        public async Task UpdateLayoutElementAsync(int configurationId, ILayoutElement layoutElement)
        {
            EnsureArg6.IsNotNull(layoutElement);
            // Only the SMS event tables are rebuilt for a single element, and the full layout is
            // fetched from storage because row names are resolved against the whole layout.
            await AddCustomTablesToSmsEventListsAsync(configurationId, layoutElement);
        }

        /// <summary>
        /// Search for items that have disabled tooltips and add Search path, that tells where their parameter component is
        /// located in layout.
        /// </summary>
        /// <param name="layoutElement"></param>
        /// <param name="translator">Translator used for searching parameter to retrieve model name.</param>
        private void AddSearchPathForDisabledTooltips(
            ILayoutElement layoutElement,
            IConfigurationTranslator translator)
        {
            // generate search path objects for disabled tooltips
            foreach (var component in layoutElement
                .FindAllComponents()
                .Where(x => x.DisabledTooltip != null))
            {
                GenerateSearchPathItemFromLayout(component, layoutElement, translator);
            }

            // generate search path objects of disabled items inside collections
            foreach (var component in layoutElement
                .FindAllComponents()
                .Where(x => x.CollectionConfig != null))
            {
                // Collection items carry their own tooltips, which the component query above does
                // not reach, so they are scanned separately.
                foreach (var item in component.CollectionConfig.CollectionItems
                    .Where(x => x.DisabledTooltip != null))
                {
                    GenerateSearchPathItemFromLayout(item, layoutElement, translator);
                }
            }
        }

        /// <summary>
        /// Generates a Search Path string and sets it to the dependable item, i.e. a component or a collection item
        /// </summary>
        /// <param name="dependable">A component the search string is generated from.</param>
        /// <param name="layoutElement">Layout root element.</param>
        /// <param name="translator">Translator used for searching parameter to retrieve model name. <see cref="ISearchPathCreator.CreateSearchPathForDisabledTooltip"/> </param>
        private void GenerateSearchPathItemFromLayout(
            Configurator.LayoutModels.Disablable.IDisablable dependable, 
            ILayoutElement layoutElement, 
            IConfigurationTranslator translator)
        {
            dependable.DisabledTooltip.SearchPath = _searchPathCreator.CreateSearchPathForDisabledTooltip(
                layoutElement,
                dependable,
                translator);
        }

        /// <summary>
        /// Search for LinkBox items and set Search path components for those items to construct correct URL get method.
        /// </summary>
        /// <param name="layoutElement"></param>
        /// <param name="translator">Translator used for searching parameter to retrieve model name.</param>
        private void UpdateLinkBoxesWithSearchPathObjects(
            ILayoutElement layoutElement,
            IConfigurationTranslator translator)
        {
            var linkBoxes = layoutElement
                .FindAllElements<LinkBox>();
            foreach (var linkBox in linkBoxes)
            {
                linkBox.SearchPath = _searchPathCreator.CreateSearchPath(
                    linkBox.Link,
                    layoutElement,
                    translator);
            }
        }

        private void UpdateValidateRegexes(ILayoutElement layoutElement, Configurator.Base.Device.DeviceFamily deviceFamily)
        {
            var components = layoutElement.FindAllComponents();
            foreach (var component in components)
            {
                ValidateRegexUpdater.Update(component, _validationProvider, deviceFamily);
                if (component.ListConfig != null)
                {
                    ValidateRegexUpdater.Update(component.ListConfig, _validationProvider, deviceFamily);
                }
            }
        }

        private async Task AddCustomTablesToSmsEventListsAsync(int configurationId, ILayoutElement layoutElement)
        {
            var smsEventLists = layoutElement.FindAllElements<SmsEventList>().ToArray();
            // The stored layout is only loaded when the element contains at least one SMS event
            // list.
            if (smsEventLists.Any())
            {
                var layout = await _dataService.GetLayoutAsync(configurationId);
                foreach (var smsEventList in smsEventLists)
                {
                    AddCustomTableToSmsEventList(layout, smsEventList);
                }
            }
        }

        /// <summary>
        /// Sets IsBindable properties to ListConfigurations that have bindable Components depending on them, and sets
        /// DependOnList property for IoPhone Components to correct values.
        /// </summary>
        /// <param name="layoutElement"></param>
        private static void UpdateSourceBindToListRelatedComponents(ILayoutElement layoutElement)
        {
            var sourceBindToListValues = layoutElement.FindAllComponents()
                .Where(x => x.SourceBindToList != null)
                .Select(c => c.SourceBindToList)
                .Distinct();
            foreach (var sourceBindToListValue in sourceBindToListValues)
            {
                // get ListConfiguration dependent on being bindable
                var listConfiguration = layoutElement.FindAllElements<ListConfiguration>()
                    .FirstOrDefault(x => x.Name == sourceBindToListValue);
                UpdateIsBindablePropertyInList(listConfiguration);
                UpdateIoPhoneComponents(layoutElement, listConfiguration, sourceBindToListValue);
            }
        }

        /// <summary>
        /// Set ListConfiguration IsBindable property to true
        /// </summary>
        /// <param name="listConfiguration">ListConfiguration</param>
        private static void UpdateIsBindablePropertyInList(ListConfiguration listConfiguration)
        {
            if (listConfiguration != null)
            {
                listConfiguration.IsBindable = true;
            }
        }

        /// <summary>
        /// Update IoPhone components with proper DependOnList and Disabled tooltip items
        /// </summary>
        /// <param name="layoutElement">Devices main element</param>
        /// <param name="listConfiguration">Related ListConfiguration object</param>
        private static void UpdateIoPhoneComponents(ILayoutElement layoutElement, ListConfiguration listConfiguration, string sourceBindToListValue)
        {
            var targetIoPhones = layoutElement.FindAllElements<LayoutModels.IoItems.IoPhone>()
                .Where(x => x.SourceBindToList == sourceBindToListValue);
            foreach (var targetIoPhone in targetIoPhones)
            {
                targetIoPhone.DependsOnList = sourceBindToListValue;

                // Any existing tooltip is replaced, and its search path stays null until the
                // tooltip pass fills it in.
                targetIoPhone.DisabledTooltip = new LayoutModels.Disablable.DisabledTooltip(
                    dependenceName: targetIoPhone.DependenceName,
                    containingCollectionName: null,
                    goTo: listConfiguration?.StartId ?? 0);
            }
        }

        /// <summary>
        /// Hide "None" selection in IO Priority options
        /// </summary>
        /// <param name="layoutElement">layoutElement</param>
        private static void HideNonePriorityForIoItems(ILayoutElement layoutElement)
        {
            // Notice: If IO entries end up using templates, this has to be reworked.
            var collectionConfigs = layoutElement
                .FindAllElements<LayoutModels.IoItems.IoItem>(ioItem => ioItem.Priority != null)
                .Select(ioItem => ioItem.Priority.CollectionConfig);

            foreach (var priorityCollection in collectionConfigs)
            {
                // IO items whose priority has no collection config are skipped.
                if (priorityCollection == null)
                {
                    continue;
                }

                // Get the collection item with value 0
                var noneItem = priorityCollection.CollectionItems.FirstOrDefault(i => i.Value == "0");
                if (noneItem != null)
                {
                    noneItem.IsInvisible = true;
                }
            }
        }

        /// <summary>
        /// Hide "Disabled" (value - 0) selection in IO can_type options
        /// </summary>
        /// <param name="layoutElement">layoutElement</param>
        private static void HideDisabledCanTypeForIoItems(ILayoutElement layoutElement)
        {
            // Notice: If IO entries end up using templates, this has to be reworked.
            var collectionConfigs = layoutElement
                .FindAllElements<LayoutModels.IoItems.IoItem>(ioItem => ioItem.CanType != null)
                .Select(ioItem => ioItem.CanType.CollectionConfig);

            foreach (var priorityCollection in collectionConfigs)
            {
                if (priorityCollection == null)
                {
                    continue;
                }

                // Get the collection item with value 0
                var noneItem = priorityCollection.CollectionItems.FirstOrDefault(i => i.Value == "0");
                if (noneItem != null)
                {
                    noneItem.IsInvisible = true;
                }
            }
        }

        /// <summary>
        /// Calculate what cells in which rows must be inserted to custom table (which rows must be inserted with components) and set all necessary properties. SMS Event List are actually sms event segments with comma delimiter. Segments are sms events that are zeroes or positive integers or negative integers and we need design to display them properly.
        /// </summary>
        /// <param name="layout"></param>
        private static void AddCustomTablesToSmsEventLists(Layout layout)
        {
            foreach (var smsEventList in layout.FindAllElements<SmsEventList>())
            {
                AddCustomTableToSmsEventList(layout, smsEventList);
            }
        }

        /// <summary>
        /// Calculates what cells in which rows must be inserted to custom table (which rows must be inserted with components) and sets SmsEventList.SmsEventListTable.
        /// </summary>
        private static void AddCustomTableToSmsEventList(Layout layout, SmsEventList smsEventList)
        {
            var rows = CreateSmsEventListRows(layout, smsEventList.Segments);
            smsEventList.SmsEventListTable = new CustomTable
            {
                Type = CustomTableType.SmsEventList,
                Rows = rows.ToList()
            };
        }
        
        internal static IEnumerable<Row> CreateSmsEventListRows(Layout layout, List<Segment> segments)
        {
            EnsureArg6.IsNotNull(segments);

            var rows = new List<Row>();

            // No segments gives an empty row list, not an error.
            if (segments.Any())
            {
                // A null group box fails the whole table with ArgumentException rather than
                // skipping the segment, because the rows are built column by column across all
                // segments.
                if (segments.Any(segment => segment.GroupBox == null))
                {
                    throw new ArgumentException("All segments must have groupboxes.");
                }

                var groupBoxes = segments.Select(segment => segment.GroupBox).ToArray();

                if (groupBoxes.Any(groupBox => groupBox.Components == null))
                {
                    throw new ArgumentException("All segments groupboxes must be not null.");
                }

                // Segments must be the same width because each row takes one component per segment
                // by index; a count mismatch would make the per-row index go out of range, so it
                // is rejected here.
                var componentCountInSegment = groupBoxes.Select(groupBox => groupBox.Components.Count).Distinct().ToArray();
                if (componentCountInSegment.Length != 1)
                {
                    throw new ArgumentException("All segments groupboxes must have the same number of components.");
                }

                for (int i = 0, numberOfComponentInSegment = componentCountInSegment[0]; i < numberOfComponentInSegment; i++)
                {
                    // Row i collects the i-th component of every segment, so with 3 segments of 4
                    // components each the table gets 4 rows of 3 cells.
                    var row = CreateSmsEventListRowAsync(layout, groupBoxes, i);
                    rows.Add(row);
                }
            }

            return rows;
        }
        
        private static Row CreateSmsEventListRowAsync(Layout layout, GroupBox[] groupBoxes, int rowIdx)
        {
            var components = groupBoxes.Select(groupBox => groupBox.Components[rowIdx]).ToList();
            // The first segment's component supplies the row's parameter id and name lookup; the
            // other cells only ride along.
            var component = components[0];
            var row = new Row
            {
                Components = components,
                ParameterId = component.ParameterId,
                RowName = string.Empty
            };

            // check if the value is the same as the default; we want to avoid 0 to be matched with avl ids that are not overridden
            if (component.ParameterValue != component.Default)
            {
                if (component.ParameterType != ParameterType.Integer)
                {
                    Logger.Error($"Parameter for SMS Events AVL ID (Id={component.ParameterId}) was expected to be of type {ParameterType.Integer} but found {component.ParameterType}.");
                }
                else
                {
                    if (!int.TryParse(component.ParameterValue, out var avlId))
                    {
                        Logger.Error($"Value for SMS Events AVL ID parameter (Id={component.ParameterId}, value=`{component.ParameterValue}`) can't be converted to int.");
                    }
                    else
                    {
                        // The first element in the layout with a matching AVL ID names the row; if
                        // several share the id, later ones are ignored.
                        var parameter = layout.AsEnumerable().OfType<IWithAvlId>().FirstOrDefault(a => a.AvlId == avlId);
                        if (parameter == null)
                        {
                            // Every lookup failure is only logged, and the row keeps its empty
                            // name, so one bad value never stops the table from being built.
                            Logger.Error($"SMS Events AVL ID parameter (Id={component.ParameterId}) value is {avlId} but parameter with such AVL ID was not found.");
                        }
                        else
                        {
                            row.RowName = parameter.Name;
                        }
                    }
                }
            }

            return row;
        }

        private static void AppendIoColumnInfo(ILayoutElement layoutElement)
        {
            // Only blocks holding at least one IO segment get the IO column localization; other
            // blocks keep what they had.
            var filteredBlocks = layoutElement.FindAllElements<Block>()
                .Where(x => x.Segments.Any(f => f.IoItem != null));
            foreach (var block in filteredBlocks)
            {
                block.IoColumnLocalization = new Configurator.Shared.Models.LayoutModel.Columns.IoColumnLocalization();
            }
        }
    }
}
