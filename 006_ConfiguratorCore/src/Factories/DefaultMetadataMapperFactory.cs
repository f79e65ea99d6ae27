/*
 * Converts the generator's metadata tree (layout, menu items, frames, blocks, components, IO
 * items, geozones, schedules, sliders, tables, dialogs and banners) into the configurator's layout
 * models, using AutoMapper maps. Each private Map* method registers the maps for one area on the
 * shared configuration expression, and many of them add AfterMap steps that copy Name or Label
 * into LocalizationKey. Those steps also number child lists and call helper classes once the
 * members have been copied. A single helper, CreateAdditionalComponentProperties, finishes
 * components and several IO item types. The device family only reaches the IO item maps, where it
 * picks the parameter id resolver.
 */
using AutoMapper;
using Configurator.Base.Device;
using Configurator.Core.Helpers.AfterMaps;
using Configurator.LayoutModels.Dialogs;
using Configurator.LayoutModels.Enums;
using Configurator.LayoutModels.Geofence;
using Configurator.LayoutModels.Lls;
using Configurator.Shared.Parameters;
using MetadataGenerator.Base;
using MetadataGenerator.Base.GeozoneItems;
using MetadataGenerator.Base.IoItems;
using MetadataGenerator.Collections;
using MetadataGenerator.Lists;
using MetadataGenerator.Metadata;
using MetadataGenerator.Metadata.Banners;
using MetadataGenerator.Metadata.Custom;
using MetadataGenerator.Metadata.EcoCalculatorModels;
using MetadataGenerator.Metadata.PasswordModels;
using MetadataGenerator.Metadata.ScheduleModels;
using MetadataGenerator.Metadata.SliderModels;
using MetadataGenerator.Dialogs;
using Configurator.LayoutModels.Banners;
using System.Globalization;
using Layout = Configurator.Shared.Models.LayoutModel.Layout;
using LayoutMetadata = MetadataGenerator.Metadata.LayoutMetadata;
using Modal = Configurator.Shared.Models.LayoutModel.Modal;
using Column = Configurator.Shared.Models.LayoutModel.Column;
using SmsEventList = Configurator.Shared.Models.LayoutModel.SmsEventList;
using ManualGeozones = Configurator.Shared.Models.LayoutModel.Geofence.ManualGeozones;
using GeoCoordinates = Configurator.Shared.Models.LayoutModel.Geofence.GeoCoordinates;
using IOItem = MetadataGenerator.Base.IOItem;
using LlsCalibration = Configurator.LayoutModels.Lls.LlsCalibration;
using ErrorBanner = Configurator.LayoutModels.Banners.ErrorBanner;
using SuccessBanner = Configurator.LayoutModels.Banners.SuccessBanner;
using InfoBanner = Configurator.LayoutModels.Banners.InfoBanner;

namespace Configurator.Core.Factories
{
    /// <summary>
    /// Implements ILayoutMapperFactory with no fields, so every call to
    /// GetMappingConfigurationExpression builds its maps from scratch and shares no state between
    /// calls.
    /// </summary>
    public class DefaultMetadataMapperFactory : ILayoutMapperFactory
    {
        

        /// <summary>
        /// The returned delegate does nothing until AutoMapper invokes it with a configuration
        /// expression, and each invocation registers the whole set of maps on that expression. The
        /// deviceFamily argument is captured in the closure and is used only by MapIoItems.
        /// </summary>
        public Action<IMapperConfigurationExpression> GetMappingConfigurationExpression(DeviceFamily deviceFamily)
        {
            return cfg =>
            {
                MapLayout(cfg);

                // Modal panels map by member name convention, and afterwards the panel's Name
                // becomes the modal's LocalizationKey.
                cfg.CreateMap<ModalPanel, Modal>()
                    .AfterMap((src, dest) => dest.LocalizationKey = src.Name);

                MapEcoCalculator(cfg);
                MapSchedule(cfg);
                MapGeozones(cfg);
                MapComponent(cfg);
                MapTable(cfg);
                // This is the only map group that depends on the device family: a layout built for
                // one family resolves IO parameter ids with that family's resolver.
                MapIoItems(cfg, deviceFamily);
                MapPassword(cfg);
                MapRangeSlider(cfg);
                MapCustom(cfg);
            };
        }

        /// <summary>
        /// Registers the maps for the layout hierarchy (layout, menu item, frame, block, segment),
        /// plus group boxes, link boxes, dialogs, banners and SMS event lists. The AfterMap steps
        /// run after AutoMapper has filled each destination's child collections, so the index loops
        /// see mapped children.
        /// </summary>
        private static void MapLayout(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<LayoutMetadata, Layout>()
                .AfterMap((src, dest) =>
                {
                    // Menu items are numbered from zero in list order, so three mapped items get
                    // Index 0, 1 and 2; an empty list leaves nothing to number.
                    var menuItemIndex = 0;
                    
                    foreach (var item in dest.MenuItems)
                    {
                        item.Index = menuItemIndex++;
                    }
                });

            cfg.CreateMap<MenuItem, Shared.Models.LayoutModel.MenuItem>()
                .AfterMap((src, dest) =>
                {
                    dest.LocalizationKey = src.Name;
                    // Frames are numbered before RemoveUnnecessaryFrames runs. The indices
                    // therefore reflect the full mapped list, not whatever remains after that
                    // call.
                    var key = 0;
                    
                    foreach (var frame in dest.Frames)
                    {
                        frame.Index = key++;
                    }

                    MenuItemAfterMaps.RemoveUnnecessaryFrames(dest.Frames);
                    // This runs after the frame list has been pruned, so only the frames still
                    // present are handed to SetFramesContainingMenuItemName.
                    MenuItemAfterMaps.SetFramesContainingMenuItemName(dest);
                });
            
            cfg.CreateMap<Accordion, Shared.Models.LayoutModel.Accordion>()
                .AfterMap((src, dest) => dest.LocalizationKey = src.Name);

            cfg.CreateMap<Frame, Shared.Models.LayoutModel.Frame>()
                .AfterMap((src, dest) =>
                {
                    dest.LocalizationKey = src.Name;
                    
                    // Blocks are numbered from zero within their frame, and numbering restarts for
                    // each frame, so the first block of every frame has Index 0.
                    var key = 0;
                    foreach (var block in dest.Blocks)
                    {
                        block.Index = key++;
                    }

                    // The blocks are numbered first, so MarkFirstSwitchableItemAsDisabled sees
                    // final indices.
                    GenericAfterMaps.MarkFirstSwitchableItemAsDisabled(dest);

                    // DependenceName is taken from the destination's already mapped Name, so it
                    // matches whatever AutoMapper copied from the source.
                    dest.DependenceName = dest.Name;

                    // Tooltip creation runs last, after MarkFirstSwitchableItemAsDisabled has had
                    // its chance to change the frame.
                    ComponentAfterMaps.CreateDisabledTooltips(dest);
                });
            
            cfg.CreateMap<Block, Shared.Models.LayoutModel.Block>()
                .AfterMap((src, dest) =>
                {
                    dest.LocalizationKey = src.Name;

                    // Segments are numbered from zero within each block, in the order AutoMapper
                    // produced them.
                    var key = 0;
                    foreach (var segment in dest.Segments)
                    {
                        segment.Index = key++;
                    }

                    GenericAfterMaps.MarkFirstSwitchableItemAsDisabled(dest);
                });

            // These maps have no AfterMap, so their destinations get only the members AutoMapper
            // matches by name and no LocalizationKey is set here.
            cfg.CreateMap<MetadataGenerator.Metadata.Segment, Shared.Models.LayoutModel.Segment>();

            cfg.CreateMap<MetadataGenerator.Metadata.Button, Shared.Models.LayoutModel.Button>();
            cfg.CreateMap<MetadataGenerator.Metadata.UIWidget, Shared.Models.LayoutModel.UIWidget>();

            cfg.CreateMap<GroupPanel, Configurator.LayoutModels.GroupBox>()
                .AfterMap((src, dest) =>
                {
                    dest.LocalizationKey = src.Name;
                    GenericAfterMaps.MarkFirstSwitchableItemAsDisabled(dest);
                });

            cfg.CreateMap<LinkBox, Configurator.LayoutModels.Search.LinkBox>()
                .AfterMap((src, dest) =>
                {
                    dest.LocalizationKey = src.Name;
                });

            // Dialogs
            cfg.CreateMap<MetadataGenerator.Dialogs.Dialog, Configurator.LayoutModels.Dialogs.Dialog>()
                .AfterMap((src, dest) =>
                {
                    dest.LocalizationKey = src.Name;
                    // Besides Name, the dialog's Select value is kept as a second localization
                    // key.
                    dest.SelectLocalizationKey = src.Select;
                });

            cfg.CreateMap<MetadataGenerator.Dialogs.DialogNode, Configurator.LayoutModels.Dialogs.DialogNode>()
                .AfterMap((src, dest) =>
                {
                    dest.LocalizationKey = src.Name;
                    dest.SelectLocalizationKey = src.Select;
                });

            // Banners
            cfg.CreateMap<MetadataGenerator.Metadata.Banners.ErrorBanner, ErrorBanner>();
            cfg.CreateMap<MetadataGenerator.Metadata.Banners.SuccessBanner, SuccessBanner>();
            cfg.CreateMap<MetadataGenerator.Metadata.Banners.InfoBanner, InfoBanner>();
            // Include tells AutoMapper that a source typed as Banner whose runtime type is
            // ErrorBanner, InfoBanner or SuccessBanner should be mapped to the matching derived
            // layout banner instead of the base type. The AfterMap sets LocalizationKey from the
            // source Name.
            cfg.CreateMap<MetadataGenerator.Metadata.Banners.Banner, Configurator.LayoutModels.Banners.Banner>()
                .Include<MetadataGenerator.Metadata.Banners.ErrorBanner, ErrorBanner>()
                .Include<MetadataGenerator.Metadata.Banners.InfoBanner, InfoBanner>()
                .Include<MetadataGenerator.Metadata.Banners.SuccessBanner, SuccessBanner>()
                .AfterMap((src, dest) =>
                {
                    dest.LocalizationKey = src.Name;
                });

            // SMS event lists map purely by member name convention.
            cfg.CreateMap<MetadataGenerator.Metadata.SmsEventList, Shared.Models.LayoutModel.SmsEventList>();
        }

        /// <summary>
        /// Registers the geofence container maps and one map for each geozone item type. The item
        /// maps are also listed as Include targets of the component map in MapComponent, so they
        /// get the component member rules along with the derived-type dispatch.
        /// </summary>
        private static void MapGeozones(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<ManualGeofence, Configurator.Shared.Models.LayoutModel.Geofence.ManualGeofence>();
            cfg.CreateMap<MetadataGenerator.Metadata.ManualGeozones, ManualGeozones>();

            cfg.CreateMap<MetadataGenerator.Metadata.GeoCoordinates, GeoCoordinates>()
                .AfterMap((src, dest) =>
                {
                    // Once the coordinates are mapped, CreatePolygonGeoItems receives the finished
                    // destination and works only on the mapped layout object, not on the metadata
                    // source.
                    GeoCoordinatesAfterMaps.CreatePolygonGeoItems(dest);
                });
            // None of these item maps has its own configuration; it relies on the base component
            // map in MapComponent, which lists each pair with Include.
            cfg.CreateMap<GeoItem, Configurator.LayoutModels.Geofence.GeozoneItems.GeoItem>();
            cfg.CreateMap<GeoSendSmsTo, Configurator.LayoutModels.Geofence.GeozoneItems.GeoSendSmsTo>();
            cfg.CreateMap<GeoDelay, Configurator.LayoutModels.Geofence.GeozoneItems.GeoDelay>();
            cfg.CreateMap<GeoEventualRecords, Configurator.LayoutModels.Geofence.GeozoneItems.GeoEventualRecords>();
            cfg.CreateMap<GeoFrameBorder, Configurator.LayoutModels.Geofence.GeozoneItems.GeoFrameBorder>();
            cfg.CreateMap<GeoGenerateEvent, Configurator.LayoutModels.Geofence.GeozoneItems.GeoGenerateEvent>();
            cfg.CreateMap<GeoLatitude, Configurator.LayoutModels.Geofence.GeozoneItems.GeoLatitude>();
            cfg.CreateMap<GeoLongitude, Configurator.LayoutModels.Geofence.GeozoneItems.GeoLongitude>();
            cfg.CreateMap<GeoMaxSpeed, Configurator.LayoutModels.Geofence.GeozoneItems.GeoMaxSpeed>();
            cfg.CreateMap<GeoOverspeeding, Configurator.LayoutModels.Geofence.GeozoneItems.GeoOverspeeding>();
            cfg.CreateMap<GeoPolygon, Configurator.LayoutModels.Geofence.GeozoneItems.GeoPolygon>();
            cfg.CreateMap<GeoPriority, Configurator.LayoutModels.Geofence.GeozoneItems.GeoPriority>();
            cfg.CreateMap<GeoRadius, Configurator.LayoutModels.Geofence.GeozoneItems.GeoRadius>();
            cfg.CreateMap<GeoShapeType, Configurator.LayoutModels.Geofence.GeozoneItems.GeoShapeType>();
            cfg.CreateMap<GeoSmsText, Configurator.LayoutModels.Geofence.GeozoneItems.GeoSmsText>();
        }

        /// <summary>
        /// Bluetooth modals and custom tables map by name convention with no post-processing.
        /// </summary>
        private static void MapCustom(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<BluetoothModal, Configurator.LayoutModels.Bluetooth.BluetoothModal>();
            cfg.CreateMap<Row, Configurator.LayoutModels.CustomTable.Row>();
            cfg.CreateMap<CustomTable, Configurator.LayoutModels.CustomTable.CustomTable>();
        }

        /// <summary>
        /// Shared AfterMap for components and several IO item types. Its order matters.
        /// LocalizationKey comes from Label, not Name. Tooltips and the dropdown check run first.
        /// The collection rules then may change IsDisabled and ParameterType. Finally each list
        /// child is stamped with its list's name.
        /// </summary>
        private static void CreateAdditionalComponentProperties(MetadataGenerator.Base.Component src, Configurator.LayoutModels.Component dest)
        {
            dest.LocalizationKey = src.Label;
            // Tooltips are created before the single-item rule below can set IsDisabled, so that
            // later change is not seen by this call.
            ComponentAfterMaps.CreateDisabledTooltips(dest);
            ComponentAfterMaps.CheckForDropDownCollection(dest);
            
            if (dest.CollectionConfig != null)
            {
                // A collection with exactly one item is disabled unless the component is a
                // ReadOnlyCollection. For example, a dropdown with one item ends with IsDisabled
                // true, while a ReadOnlyCollection with one item keeps IsDisabled false.
                // Components already disabled are left as they are, and zero or two-plus items
                // change nothing.
                if (!dest.IsDisabled && dest.CollectionConfig.CollectionItems.Count == 1)
                {
                    dest.IsDisabled = dest.ComponentType != ComponentType.ReadOnlyCollection;
                }

                // The collection's type replaces whatever ParameterType the member mapping
                // produced.
                dest.ParameterType = dest.CollectionConfig.CollectionType;
                // These steps work on the fully mapped CollectionConfig, after the dependency
                // names set by SetContainingCollectionNames in the collection map's own AfterMap.
                dest.CollectionConfig.CalculateValidCombinations();
                dest.CollectionConfig.GiveCollectionItemsDependencyNames();

                // Each collection item gets its own tooltips, separate from those of the owning
                // component.
                foreach (var collectionItem in dest.CollectionConfig.CollectionItems)
                {
                    ComponentAfterMaps.CreateDisabledTooltips(collectionItem);
                }
            }

            // Null-conditional access skips components with no ListConfig or no component list.
            // Each child then gets the list's Name as ListName.
            if (dest.ListConfig?.Components != null)
            {
                foreach (var listComponent in dest.ListConfig.Components)
                {
                    listComponent.ListName = dest.ListConfig.Name;
                }
            }
        }

        /// <summary>
        /// Eco calculator models map by convention. Only the root calculator gets a
        /// LocalizationKey, taken from its Name.
        /// </summary>
        private static void MapEcoCalculator(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<EcoCalculator, Shared.Models.LayoutModel.EcoCalculatorModels.EcoCalculator>()
                .AfterMap((src, dest) => { dest.LocalizationKey = src.Name; });
            cfg.CreateMap<InputParameters, Shared.Models.LayoutModel.EcoCalculatorModels.InputParameters>();
            cfg.CreateMap<WeightParameters, Shared.Models.LayoutModel.EcoCalculatorModels.WeightParameters>();
            cfg.CreateMap<PowerParameters, Shared.Models.LayoutModel.EcoCalculatorModels.PowerParameter>();
            cfg.CreateMap<OutputParameters, Shared.Models.LayoutModel.EcoCalculatorModels.OutputParameters>();
        }

        private static void MapPassword(IMapperConfigurationExpression cfg)
        {
            // The mapped PasswordBox gets a freshly built Component that replaces anything
            // AutoMapper put into dest.Component. Its values come straight from the source, with a
            // fixed PasswordBox component type, a String parameter type and an empty default.
            cfg.CreateMap<PasswordBox, Shared.Models.LayoutModel.PasswordModels.PasswordBox>()
                .AfterMap((src, dest) =>
                {
                    var passwordBox = dest;

                    var component = new Configurator.LayoutModels.Component
                    {
                        Name = src.Name,
                        LocalizationKey = src.Name,
                        ParameterId = int.Parse(src.ParameterId),
                        ComponentType = ComponentType.PasswordBox,
                        ParameterType = ParameterType.String,
                        Default = string.Empty,
                        VisibilityDependOnId    = src.VisibilityDependOnId,
                        InvisibilityDependOnValues    = src.InvisibilityDependOnValues,
                    };

                    passwordBox.Component = component;
                });
        }

        private static void MapRangeSlider(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<RangeSlider, Shared.Models.LayoutModel.SliderModels.RangeSlider>()
                .AfterMap((src, dest) =>
                {
                    dest.LocalizationKey = src.Name;
                    
                    // Intervals and thumbs are numbered separately, each from zero. A slider with
                    // three intervals and two thumbs gets interval indices 0 to 2 and thumb
                    // indices 0 to 1.
                    var intervalIndex = 0;
                    foreach (var interval in dest.Intervals)
                    {
                        interval.Index = intervalIndex++;
                    }
                    
                    var thumbIndex = 0;
                    foreach (var thumb in dest.Thumbs)
                    {
                        thumb.Index = thumbIndex++;
                    }
                });

            cfg.CreateMap<Interval, Shared.Models.LayoutModel.SliderModels.Interval>()
                .AfterMap((src, dest) => dest.LocalizationKey = src.Name);

            cfg.CreateMap<Thumb, Shared.Models.LayoutModel.SliderModels.Thumb>();
        }

        private static void MapSchedule(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<MetadataGenerator.Metadata.ScheduleModels.Schedule, Shared.Models.LayoutModel.ScheduleModels.Schedule>()
                .AfterMap((src, dest) =>
                {
                    dest.LocalizationKey = src.Name;
                    
                    // Weekdays are numbered from zero in the order of the source list, so the
                    // first weekday listed gets 0 whatever day it names.
                    var weekdayKey = 0;
                    foreach (var weekday in dest.Weekdays)
                    {
                        weekday.Index = weekdayKey++;
                    }
                });

            cfg.CreateMap<ScheduleSettings, Shared.Models.LayoutModel.ScheduleModels.ScheduleSettings>();
            cfg.CreateMap<Weekday, Shared.Models.LayoutModel.ScheduleModels.Weekday>()
                .AfterMap((src, dest) =>
                {
                    dest.LocalizationKey = src.Name;
                });
            // Start and end settings each take their own Name as LocalizationKey, the same way as
            // weekdays.
            cfg.CreateMap<ScheduleStartSettings, Shared.Models.LayoutModel.ScheduleModels.ScheduleStartSettings>()
                .AfterMap((src, dest) =>
                {
                    dest.LocalizationKey = src.Name;
                });
            cfg.CreateMap<ScheduleEndSettings, Shared.Models.LayoutModel.ScheduleModels.ScheduleEndSettings>()
                .AfterMap((src, dest) =>
                {
                    dest.LocalizationKey = src.Name;
                });
        }

        private static void MapTable(IMapperConfigurationExpression cfg)
        {
            // All post-processing of table controls is delegated to UpdateTableControl, which
            // receives both source and destination.
            cfg.CreateMap<TableControl, Shared.Models.LayoutModel.TableControl>()
                .AfterMap(ComponentAfterMaps.UpdateTableControl);

            cfg.CreateMap<MetadataGenerator.Base.Column, Column>()
                .AfterMap((src, dest) =>
                {
                    // Label wins; if it is null, the mapped Name is used, so a column with Label
                    // "Speed" and Name "col1" gets LocalizationKey "Speed".
                    dest.LocalizationKey = src.Label ?? dest.Name;

                    var componentKey = 0;

                    foreach (var component in dest.Components)
                    {
                        component.Index = componentKey++;
                        // Every component in the column gets a zero-based Index and the column's
                        // key. LocalizationId is used only when both Label and Name were null,
                        // since otherwise LocalizationKey is already set.
                        component.ColumnLocalizationKey = dest.LocalizationKey ?? src.LocalizationId;
                    }
                });
        }

        private static void MapComponent(IMapperConfigurationExpression cfg)
        {
            cfg.CreateMap<ListConfiguration, Configurator.LayoutModels.List.ListConfiguration>();

            // Collection configurations get containing-collection names at this stage, before any
            // component AfterMap uses them.
            cfg.CreateMap<CollectionConfiguration, Configurator.LayoutModels.Collection.CollectionConfiguration>()
                .AfterMap((src, dest) => { ComponentAfterMaps.SetContainingCollectionNames(dest); });
            
            // A collection item's LocalizationKey is taken from its Text, not from a Name.
            cfg.CreateMap<CollectionItem, Configurator.LayoutModels.Collection.CollectionItem>()
                .ForMember(dest => dest.LocalizationKey, opt => opt.MapFrom(src => src.Text));

            // Base component map: Min, Max, MinId, MaxId and Increment are stored as strings in
            // metadata. A null or empty string becomes a null double, and any other value is
            // parsed with the invariant culture, so "0.5" reads as 0.5 on every machine locale;
            // text that is not a number throws FormatException. ForAllMembers then adds a
            // condition to every member so that null source values are not written, leaving the
            // destination's existing value in place.
            cfg.CreateMap<MetadataGenerator.Base.Component, Configurator.LayoutModels.Component>()
                .Include<MetadataGenerator.Base.GeozoneItems.GeoItem, Configurator.LayoutModels.Geofence.GeozoneItems.GeoItem>()
                .Include<MetadataGenerator.Base.GeozoneItems.GeoSendSmsTo, Configurator.LayoutModels.Geofence.GeozoneItems.GeoSendSmsTo>()
                .Include<MetadataGenerator.Base.GeozoneItems.GeoDelay, Configurator.LayoutModels.Geofence.GeozoneItems.GeoDelay>()
                .Include<MetadataGenerator.Base.GeozoneItems.GeoEventualRecords, Configurator.LayoutModels.Geofence.GeozoneItems.GeoEventualRecords>()
                .Include<MetadataGenerator.Base.GeozoneItems.GeoFrameBorder, Configurator.LayoutModels.Geofence.GeozoneItems.GeoFrameBorder>()
                .Include<MetadataGenerator.Base.GeozoneItems.GeoGenerateEvent, Configurator.LayoutModels.Geofence.GeozoneItems.GeoGenerateEvent>()
                .Include<MetadataGenerator.Base.GeozoneItems.GeoLatitude, Configurator.LayoutModels.Geofence.GeozoneItems.GeoLatitude>()
                .Include<MetadataGenerator.Base.GeozoneItems.GeoLongitude, Configurator.LayoutModels.Geofence.GeozoneItems.GeoLongitude>()
                .Include<MetadataGenerator.Base.GeozoneItems.GeoMaxSpeed, Configurator.LayoutModels.Geofence.GeozoneItems.GeoMaxSpeed>()
                .Include<MetadataGenerator.Base.GeozoneItems.GeoOverspeeding, Configurator.LayoutModels.Geofence.GeozoneItems.GeoOverspeeding>()
                .Include<MetadataGenerator.Base.GeozoneItems.GeoPolygon, Configurator.LayoutModels.Geofence.GeozoneItems.GeoPolygon>()
                .Include<MetadataGenerator.Base.GeozoneItems.GeoPriority, Configurator.LayoutModels.Geofence.GeozoneItems.GeoPriority>()
                .Include<MetadataGenerator.Base.GeozoneItems.GeoRadius, Configurator.LayoutModels.Geofence.GeozoneItems.GeoRadius>()
                .Include<MetadataGenerator.Base.GeozoneItems.GeoShapeType, Configurator.LayoutModels.Geofence.GeozoneItems.GeoShapeType>()
                .Include<MetadataGenerator.Base.GeozoneItems.GeoSmsText, Configurator.LayoutModels.Geofence.GeozoneItems.GeoSmsText>()
                .AfterMap(CreateAdditionalComponentProperties)
                .ForMember(dest => dest.Min, opt =>
                    opt.MapFrom(src => string.IsNullOrEmpty(src.Min) ? (double?) null : double.Parse(src.Min, CultureInfo.InvariantCulture)))
                .ForMember(dest => dest.Max, opt =>
                    opt.MapFrom(src => string.IsNullOrEmpty(src.Max) ? (double?) null : double.Parse(src.Max, CultureInfo.InvariantCulture)))
                .ForMember(dest => dest.MinId, opt =>
                    opt.MapFrom(src => string.IsNullOrEmpty(src.MinId) ? (double?) null : double.Parse(src.MinId, CultureInfo.InvariantCulture)))
                .ForMember(dest => dest.MaxId, opt => 
                    opt.MapFrom(src => string.IsNullOrEmpty(src.MaxId) ? (double?) null : double.Parse(src.MaxId, CultureInfo.InvariantCulture)))
                .ForMember(dest => dest.Increment, opt =>
                    opt.MapFrom(src => string.IsNullOrEmpty(src.Increment) ? (double?) null : double.Parse(src.Increment, CultureInfo.InvariantCulture)))
                .ForAllMembers(opts =>
                    opts.Condition((_, _, srcMember) => srcMember != null));
            
            // Calibration and Bluetooth view models map by name convention only.
            cfg.CreateMap<MetadataGenerator.Base.LlsCalibration, LlsCalibration>();
            cfg.CreateMap<BluetoothView, LayoutModels.Bluetooth.BluetoothView>();
        }

        private static void MapIoItems(IMapperConfigurationExpression cfg, DeviceFamily deviceFamily)
        {
            // The resolver is fetched once, when the configuration delegate runs. Every IO item
            // mapped through this configuration then shares the resolver for the given device
            // family.
            var ioParameterIdsResolver = IoParameterIdsResolverFactory.GetResolver(deviceFamily);
            
            cfg.CreateMap<IOItem, Configurator.LayoutModels.IoItems.IoItem>()
                .AfterMap((src, dest) =>
                {
                    // The key comes from the destination's mapped Name, not the source's. The key
                    // is set before the child components are updated, so
                    // CopyIoItemLocalizationKeyToChildComponents passes this value on.
                    dest.LocalizationKey = dest.Name;
                    ComponentAfterMaps.ResolveIoItemParameterIds(dest, ioParameterIdsResolver);
                    ComponentAfterMaps.CopyIoItemLocalizationKeyToChildComponents(dest);
                });

            // Priority, operand, phone and custom IO items get the full component post-processing.
            // Level, text and CAN id items only get a fixed ComponentType.
            cfg.CreateMap<IoPriority, Configurator.LayoutModels.IoItems.IoPriority>()
                .AfterMap(CreateAdditionalComponentProperties);

            cfg.CreateMap<IoOperand, Configurator.LayoutModels.IoItems.IoOperand>()
                .AfterMap(CreateAdditionalComponentProperties);

            cfg.CreateMap<IoLevel, Configurator.LayoutModels.IoItems.IoLevel>()
                .AfterMap((_, dest) => { dest.ComponentType = ComponentType.IoLevel; });

            cfg.CreateMap<IoText, Configurator.LayoutModels.IoItems.IoText>()
                .AfterMap((_, dest) => { dest.ComponentType = ComponentType.IoText; });

            cfg.CreateMap<IoPhone, Configurator.LayoutModels.IoItems.IoPhone>()
                .AfterMap(CreateAdditionalComponentProperties);

            // CAN id items are given ComponentType.IoText, the same component type used for IoText
            // items.
            cfg.CreateMap<IoCanId, Configurator.LayoutModels.IoItems.IoCanId>()
                .AfterMap((_, dest) => { dest.ComponentType = ComponentType.IoText; });

            cfg.CreateMap<IoCustom, Configurator.LayoutModels.IoItems.IoCustom>()
                .AfterMap(CreateAdditionalComponentProperties);

            // Labels map by name convention and get no LocalizationKey in this map.
            cfg.CreateMap<MetadataGenerator.Metadata.Label, Configurator.LayoutModels.Label>();
        }
    }
}
