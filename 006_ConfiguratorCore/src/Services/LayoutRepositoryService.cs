/*
 * Loads layout pieces (menu items, frames and the manual geofence) for one configuration and
 * refreshes them with current parameter values before returning them as Result objects. Each
 * public method reads from the data service, picks a configuration translator by the layout's
 * device family and passes elements, parameter contexts and translator to the components updater.
 * Menu items also get per-frame IO counts. Geozone reads go through UpdateManualGeofence, which
 * can reset a zone's parameters to defaults, re-solve dependencies and save them before the
 * geofence element is refreshed and translated.
 */
using Configurator.Core.LayoutModification;
using Configurator.Data;
using Configurator.LayoutModels.Extensions;
using Configurator.LayoutModels.Geofence.GeozoneItems;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.ParameterEditor.Parameters;
using Configurator.Shared;
using Configurator.Shared.Helpers;
using Configurator.Shared.Models.Geofencing;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Models.LayoutModel.Geofence;
using Configurator.Shared.Monitoring;
using Configurator.Shared.Web;
using Configurator.StaticResources;
using Localization;

namespace Configurator.Core.Services
{
    /// <summary>
    /// Holds no state of its own beyond the four injected services, so one instance can serve calls
    /// for any configuration id.
    /// </summary>
    public class LayoutRepositoryService
    {
        private readonly IComponentsUpdater _componentsUpdater;
        private readonly IRequestMonitor _monitor;
        private readonly IDataService _dataService;
        private readonly IConfigurationTranslatorFactory _configurationTranslatorFactory;

        public LayoutRepositoryService(
            IRequestMonitor monitor,
            IDataService dataService,
            IComponentsUpdater componentsUpdater,
            IConfigurationTranslatorFactory configurationTranslatorFactory)
        {
            _componentsUpdater = componentsUpdater;
            _configurationTranslatorFactory = configurationTranslatorFactory;
            _monitor = monitor;
            _dataService = dataService;
        }

        public async Task<Result<MenuItem>> GetMenuItemFromDbAsync(int configurationId, int id, int frameIndex)
        {
            MenuItem menuItem;
            // The first span covers only the database read; a missing item ends it through
            // CompleteWith and returns the failure before the second span starts.
            using (var span = _monitor.StartSpan("get_menuItem_DB"))
            {
                menuItem = await _dataService.GetMenuItemAsync(configurationId, id, frameIndex);

                if (menuItem == null)
                {
                    return span.CompleteWith(Result.Fail<MenuItem>(Resources.MenuItemNotFound));
                }

                span.Complete();
            }

            using (var span2 = _monitor.StartSpan("order_and_set_enable_properties"))
            {
                // Only the parameters of components under this menu item are fetched, together
                // with the contexts they depend on.
                var parameterIds = menuItem.FindAllComponents().Select(element => element.ParameterId).ToList();

                var parameterContexts = await _dataService.GetParameterContextsWithDependenciesAsync(configurationId, parameterIds);

                // The whole layout is loaded here only to read its device family for the
                // translator choice.
                var layout = await _dataService.GetLayoutAsync(configurationId);

                var translator = _configurationTranslatorFactory.GetConfigurationTranslator(layout.DeviceFamily);

                // Values are written into the components first; switch adjustment, ordering and IO
                // counting then run on the updated tree.
                _componentsUpdater.UpdateLayoutElementWithLatestValues(menuItem, parameterContexts, translator);
                _componentsUpdater.AdjustSwitchObjects(menuItem.FindAllSwitchableElements(), parameterContexts);

                menuItem.OrderComponents();

                // IO counting is done for menu items only; the frame path below skips it.
                await CountIoItemsAsync(configurationId, menuItem);

                span2.Complete();
            }

            return Result.Ok(menuItem);
        }

        /// <summary>
        /// Follows the same two-span sequence as GetMenuItemFromDbAsync, but fills no IO counts.
        /// </summary>
        public async Task<Result<Frame>> GetFrameItemFromDbAsync(int configurationId, int id, int frameIndex)
        {
            Frame frameItem;
            using (var span = _monitor.StartSpan("get_frameItem_DB"))
            {
                frameItem = await _dataService.GetFrameItemAsync(configurationId, id, frameIndex);

                if (frameItem == null)
                {
                    return span.CompleteWith(Result.Fail<Frame>(Resources.FrameItemNotFound));
                }

                span.Complete();
            }

            using (var span2 = _monitor.StartSpan("order_and_set_enable_properties"))
            {
                var parameterIds = frameItem.FindAllComponents().Select(element => element.ParameterId).ToList();

                var parameterContexts = await _dataService.GetParameterContextsWithDependenciesAsync(configurationId, parameterIds);

                var layout = await _dataService.GetLayoutAsync(configurationId);

                var translator = _configurationTranslatorFactory.GetConfigurationTranslator(layout.DeviceFamily);

                _componentsUpdater.UpdateLayoutElementWithLatestValues(frameItem, parameterContexts, translator);
                _componentsUpdater.AdjustSwitchObjects(frameItem.FindAllSwitchableElements(), parameterContexts);

                frameItem.OrderComponents();

                span2.Complete();
            }

            return Result.Ok(frameItem);
        }

        public async Task<Result<GeofenceTable>> GetGeofenceTable(int configurationId)
        {
            var layout = await _dataService.GetLayoutAsync(configurationId);

            // Only the first ManualGeofence in the layout is used; if there are several, the rest
            // are ignored.
            var manualGeofence = layout.FindAllElements<ManualGeofence>().FirstOrDefault();

            if (manualGeofence == null)
            {
                return Result.Fail<GeofenceTable>(Resources.ManualGeofenceNotFound);
            }

            // Takes every parameter context of the configuration, not just the geofence's, because
            // ManualGeozones is refreshed as a whole.
            var parameterContexts = await _dataService.GetParameterContextsAsync(configurationId);

            var configurationTranslator = _configurationTranslatorFactory.GetConfigurationTranslator(layout.DeviceFamily);

            _componentsUpdater.UpdateLayoutElementWithLatestValues(manualGeofence.ManualGeozones, parameterContexts, configurationTranslator);

            return Result.Ok<GeofenceTable>(manualGeofence.ManualGeozones.GeofenceTable);
        }

        public async Task<Result<ManualGeofence>> GetGeozoneFromDbAsync(int configurationId, int geozoneId, bool restoreDefaults)
        {
            var layout = await _dataService.GetLayoutAsync(configurationId);

            var manualGeofence = layout.FindAllElements<ManualGeofence>().FirstOrDefault();

            if (manualGeofence == null)
            {
                return Result.Fail<ManualGeofence>(Resources.ManualGeofenceNotFound);
            }

            var geoItems = manualGeofence.ManualGeozones.FindAllGeoItems();

            // The zone limit comes from the first geo item; with no geo items it is 0, so every
            // geozoneId fails. With GeozonesCount 5, ids 0 to 4 pass and id 5 fails.
            var geoLimit = geoItems.FirstOrDefault()?.GeozonesCount ?? 0;

            if (geozoneId >= geoLimit)
            {
                return Result.Fail<ManualGeofence>(Resources.GeozoneNotAvailable);
            }

            var translator = _configurationTranslatorFactory.GetConfigurationTranslator(layout.DeviceFamily);

            await UpdateManualGeofence(configurationId, geozoneId, geoItems, manualGeofence, translator, restoreDefaults);

            // Translation runs after UpdateManualGeofence so it sees the refreshed values and the
            // new GeozoneName.
            manualGeofence.TranslateWithChildren(translator);

            return Result.Ok(manualGeofence);
        }

        private async Task UpdateManualGeofence(int configurationId, int geozoneId, IEnumerable<GeoItem> geoItems, ManualGeofence manualGeofence,
            IConfigurationTranslator translator, bool restoreDefaults = false)
                {
                    // Maps every geo item to its variant for the requested zone, so parameterIds
                    // holds only that zone's parameters.
                    var geoItemsByZoneId = geoItems.Select(x => GeozoneBuilder.GetGeozoneGeoItemsByGeozoneId(x, geozoneId)).ToList();

                    var parameterIds = geoItemsByZoneId.Select(element => element.ParameterId).ToList();

                    var parameterContexts = await _dataService.GetParameterContextsAsync(configurationId);

                    // Keeps the zone's contexts as the same objects held in the dictionary, so
                    // changing their values also changes what parameterContexts exposes later.
                    var geoZoneParameterContexts = parameterContexts.Values.Where(x => parameterIds.Contains(x.ParameterProperties.ParameterId)).ToArray();

                    // Resetting, dependency solving and saving all happen inside this branch; with
                    // restoreDefaults false nothing is written to the data service.
                    if (restoreDefaults)
                    {
                        // Update parameter values with defaults //
                        foreach (var parameterContext in geoZoneParameterContexts)
                        {
                            parameterContext.ParameterProperties.ParameterValue = parameterContext.ParameterProperties.Default;
                        }

            // Solve dependencies after filling context with data //
            foreach (var contextWithDependency in parameterContexts.Where(x => !x.Value.DependencyProperties.IsEmpty()))
            {
                // Every context in the configuration that has dependency properties is solved
                // against the zone's parameter properties, including contexts outside the zone.
                DependencySolver.Solve(geoZoneParameterContexts.Select(x => x.ParameterProperties), contextWithDependency.Value);
            }

            // Only the zone's contexts are saved, even though dependency solving looked at all
            // contexts.
            await _dataService.SetParameterContextsAsync(geoZoneParameterContexts);
        }

        // The full context dictionary feeds the value update, while switch adjustment gets only
        // the zone's contexts, keyed by parameter id.
        _componentsUpdater.UpdateLayoutElementWithLatestValues(manualGeofence.ManualGeozones, parameterContexts, translator);
        _componentsUpdater.AdjustSwitchObjects(manualGeofence.ManualGeozones.FindAllSwitchableElements(), geoZoneParameterContexts.ToDictionary(x => x.ParameterProperties.ParameterId, x => x));

        // The zone id is zero-based but the name is one-based, so geozoneId 2 is shown with the
        // number 3.
        manualGeofence.GeozoneName = string.Format(Resources.GeozoneNameFmt0, geozoneId + 1);
    }

    public async Task<Result<ManualGeofence>> GetAvailableGeozoneFromDbAsync(int configurationId)
    {
        var layout = await _dataService.GetLayoutAsync(configurationId);

        var manualGeofence = layout.FindAllElements<ManualGeofence>().FirstOrDefault();

        if (manualGeofence == null)
        {
            return Result.Fail<ManualGeofence>(Resources.ManualGeofenceNotFound);
        }

        var geoItems = manualGeofence.ManualGeozones.FindAllGeoItems().ToList();

        var geozoneLimit = geoItems.FirstOrDefault()?.GeozonesCount ?? 0;

        var translator = _configurationTranslatorFactory.GetConfigurationTranslator(layout.DeviceFamily);

        // Zones are checked in ascending id order, and the first match returns at once, so the
        // lowest matching zone wins.
        foreach (var geozoneId in Enumerable.Range(0, geozoneLimit))
        {
            foreach (var geoPriority in geoItems.SelectMany(x => GeozoneBuilder.GetGeoItemByGeozoneId<GeoPriority>(x, geozoneId)))
            {
                // Zones whose priority parameter has no context are skipped rather than failing
                // the call.
                if (!(await _dataService.GetParameterContextWithDependenciesAsync(configurationId, geoPriority.ParameterId)).TryGetValue(geoPriority.ParameterId, out var priorityParameterContext))
                {
                    continue;
                }

                // A zone is picked only when its priority value is exactly the string "0"; any
                // other text, including "00" or an empty string, skips it.
                if (priorityParameterContext.ParameterProperties.ParameterValue != "0")
                {
                    continue;
                }

                // Called without restoreDefaults, so the chosen zone is shown with its stored
                // values and nothing is saved.
                await UpdateManualGeofence(configurationId, geozoneId, geoItems, manualGeofence, translator);

                manualGeofence.TranslateWithChildren(translator);

                return Result.Ok(manualGeofence);
            }
        }

        // When no zone qualifies, including when geozoneLimit is 0, this returns the same
        // ManualGeofenceNotFound message used when the geofence is absent.
        return Result.Fail<ManualGeofence>(Resources.ManualGeofenceNotFound);
    }

    private async Task CountIoItemsAsync(int configurationId, MenuItem menuItem)
    {
        foreach (var frame in menuItem.Frames)
        {
            // Frames with no IO container name, or only whitespace, keep whatever counts they
            // already had.
            if (string.IsNullOrWhiteSpace(frame.IoContainerName))
            {
                continue;
            }

            // Status is looked up by menu index and frame index, not by element id, so both
            // indexes must match what the data service stores.
            var ioItemsStatus = await _dataService.GetFrameIoItemStatusAsync(configurationId, menuItem.Index, frame.Index);
            frame.TurnedOnCount = ioItemsStatus.EnabledCount;
            frame.TotalCount = ioItemsStatus.TotalCount;
            frame.PriorityParameterIds = ioItemsStatus.PriorityParameterIds;
        }
    }
}
}
