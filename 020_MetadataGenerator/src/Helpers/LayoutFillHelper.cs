/*
 * Resolves the ids that a parsed layout refers to into concrete parameter, list, table, IO and
 * dialog objects, and merges one layout into another by name. FillItemsInParameters walks menu
 * items down to frames. For each frame it first sets up accordion properties and the frame switch,
 * then walks the blocks, resolving block switches and filling every segment list, including SMS
 * event segments and manual geozone segments. Each segment is filled in place through the parser,
 * the device family's dialog document and the three delegated fill helpers. The results are
 * assigned onto the layout's own objects.
 */
using System.Collections.Generic;
using System.Linq;
using MetadataGenerator.Base;
using MetadataGenerator.Dialogs;
using MetadataGenerator.Lists;
using MetadataGenerator.Metadata;
using MetadataGenerator.Metadata.Custom;

namespace MetadataGenerator.Helpers
{
    public class LayoutFillHelper : ILayoutFillHelper
    {
        /// <summary>
        /// Source of every lookup by id, guid, AVL id or list id; callers treat a null result as no
        /// match and leave the target property untouched.
        /// </summary>
        private readonly IUiItemsParser _uiItemsParser;
        private readonly GroupBoxFillHelper _groupBoxFillHelper;
        private readonly SegmentElementsFillHelper _segmentElementsFillHelper;
        private readonly ScheduleFillHelper _scheduleFillHelper;
        private readonly IMetadataDocumentsCollector _documentsCollector;

        public LayoutFillHelper(
            IUiItemsParser uiItemsParser,
            GroupBoxFillHelper groupBoxFillHelper,
            SegmentElementsFillHelper segmentElementsFillHelper,
            ScheduleFillHelper scheduleFillHelper,
            IMetadataDocumentsCollector documentsCollector)
        {
            _groupBoxFillHelper = groupBoxFillHelper;
            _segmentElementsFillHelper = segmentElementsFillHelper;
            _scheduleFillHelper = scheduleFillHelper;
            _documentsCollector = documentsCollector;
            _uiItemsParser = uiItemsParser;
        }
        /// <summary>
        /// Null metadata or null MenuItems returns silently. Menu items without frames and frames
        /// without blocks are skipped entirely, so their accordions and switches are not set up
        /// either. Frame setup runs before block setup so that a frame whose switch cannot be
        /// resolved has its blocks cleared and the block loop does nothing.
        /// </summary>
        public void FillItemsInParameters(LayoutMetadata metadata, List<ListConfiguration> listConfigurations)
        {
            if (metadata?.MenuItems == null)
            {
                return;
            }

            foreach (var menuItem in metadata.MenuItems.Where(m => m.Frames != null))
            {
                foreach (var frame in menuItem.Frames.Where(f => f.Blocks != null))
                {
                    SetupFrameProperties(frame);
                    SetupFrameBlocks(metadata, frame, listConfigurations);
                }
            }
        }

        /// <summary>
        /// Menu items are matched by Name, and unmatched ones are added as the same object. For
        /// matched items, only frames go through the merge. There are no null checks, so both
        /// layouts need MenuItems, and matched items need Frames.
        /// </summary>
        public void MergeLayouts(LayoutMetadata baseLayout, LayoutMetadata otherLayout)
        {
            foreach (var menuItem in otherLayout.MenuItems)
            {
                var baseMenuItem = baseLayout.MenuItems.FirstOrDefault(baseMenuItem => baseMenuItem.Name == menuItem.Name);
                if (baseMenuItem == null)
                {
                    baseLayout.MenuItems.Add(menuItem);
                }
                else
                {
                    MergeFrames(baseMenuItem.Frames, menuItem.Frames);
                }
            }
        }

        /// <summary>
        /// Only frames whose name is absent from the base are added, and existing base frames win
        /// unchanged. If otherFrames holds two frames with one name, the first is added and the
        /// second then finds it and is skipped.
        /// </summary>
        private static void MergeFrames(List<Frame> baseFrames, List<Frame> otherFrames)
        {
            foreach (var frame in otherFrames)
            {
                var baseFrame = baseFrames.FirstOrDefault(baseFrame => baseFrame.Name == frame.Name);
                if (baseFrame == null)
                {
                    baseFrames.Add(frame);
                }
            }
        }

        private void SetupFrameBlocks(LayoutMetadata metadata, Frame frame, List<ListConfiguration> listConfigurations)
        {
            foreach (var block in frame.Blocks)
            {
                // A default SwitchId means the block has no switch. An unknown switch id empties
                // the block's segments, so the fill below runs over an empty list.
                if (block.SwitchId != default)
                {
                    var parameterSwitch = _uiItemsParser.GetParameterById(block.SwitchId);
                    if (parameterSwitch == null)
                    {
                        block.Segments.Clear();
                    }
                    else
                    {
                        block.SetupSwitch(parameterSwitch);
                    }
                }

                FillAllSegmentsAndPlaceholderParameters(metadata, block.Segments, listConfigurations);

                if (block.SmsEventList != null)
                {
                    FillAllSegmentsAndPlaceholderParameters(metadata, block.SmsEventList.Segments, listConfigurations);
                }

                // Only the first segment that carries manual geozones is used, and null segments
                // are passed over by the null-conditional chain.
                var segment = block.Segments
                    .FirstOrDefault(x => x?.ManualGeofence?.ManualGeozones != null)?.ManualGeofence?.ManualGeozones;
                if (segment != null)
                {
                    FillAllSegmentsAndPlaceholderParameters(metadata, segment.Segments, listConfigurations);
                }
            }
        }

        private void FillAllSegmentsAndPlaceholderParameters(LayoutMetadata metadata, List<Segment> segments,
            List<ListConfiguration> listConfigurations)
        {
            foreach (var segment in segments)
            {
                // A dynamic switch is resolved through the geofence lookup and a numeric SwitchId
                // through the ordinary one. When both are set, SetupSwitch runs twice and the
                // numeric one runs last.
                if (!string.IsNullOrEmpty(segment.GroupBox?.DynamicSwitchId))
                {
                    segment.GroupBox?.SetupSwitch(
                        _uiItemsParser.GetGeofenceParameterById(segment.GroupBox?.DynamicSwitchId));
                }

                if ((segment.GroupBox?.SwitchId ?? default) != default)
                {
                    segment.GroupBox?.SetupSwitch(
                        _uiItemsParser.GetParameterById(segment.GroupBox?.SwitchId ?? default));
                }

                FillSegmentAndPlaceholderParameters(metadata, segment, listConfigurations);
            }
        }

        /// <summary>
        /// Each non-empty name yields a fresh Accordion that holds only that name.
        /// </summary>
        private void SetupFrameProperties(Frame frame)
        {
            if (!string.IsNullOrEmpty(frame.AccordionName))
            {
                frame.AccordionProperties = new Accordion
                {
                    Name = frame.AccordionName
                };
            }

            if (!string.IsNullOrEmpty(frame.IoContainerName))
            {
                frame.IoContainerProperties = new Accordion
                {
                    Name = frame.IoContainerName
                };
            }

            if (frame.SwitchId != default)
            {
                var parameterSwitch = _uiItemsParser.GetParameterById(frame.SwitchId);
                if (parameterSwitch == null)
                {
                    // Returning here leaves any accordions built above in place but drops every
                    // block of the frame.
                    frame.Blocks.Clear();
                    return;
                }

                frame.SetupSwitch(parameterSwitch);
            }
        }

        /// <summary>
        /// Components are filled first and dialogs second, because FillDialogs sets
        /// BluetoothDialog, which ResolveDialogNodes reads further down.
        /// </summary>
        private void FillSegmentAndPlaceholderParameters(LayoutMetadata metadata, Segment segment,
            List<ListConfiguration> listConfigurations)
        {
            FillSegmentComponents(segment, listConfigurations);
            FillDialogs(metadata, segment);
            if (segment.GroupBox != null)
            {
                _groupBoxFillHelper.FillGroupBoxIoParameters(metadata, segment.GroupBox);
                _groupBoxFillHelper.FillGroupBoxWithGeofenceParameters(segment.GroupBox);
                _groupBoxFillHelper.FillGroupBoxParameters(segment.GroupBox, listConfigurations);
                _groupBoxFillHelper.FillGroupBoxFileTransfers(segment.GroupBox);
            }

            if (segment.GeoCoordinates != null)
            {
                _groupBoxFillHelper.FillGroupBoxWithGeofenceParameters(segment.GeoCoordinates);
            }

            _segmentElementsFillHelper.FillModalParameters(segment.Modal);
            _segmentElementsFillHelper.FillModalWithGeofenceParameters(segment.Modal);
            _segmentElementsFillHelper.FillCalculatorParameters(segment.EcoCalculator);
            _segmentElementsFillHelper.FillRangeSliderThumbs(segment.RangeSlider);
            _segmentElementsFillHelper.AddLlsCalibration(segment);
            // If BluetoothView or BluetoothModals is null, the whole chain, ToList included,
            // yields null and null is passed.
            _segmentElementsFillHelper.FillCustomTableWithParameters(segment.BluetoothView?.BluetoothModals
                ?.SelectMany(x => x.CustomTables).ToList());
            _segmentElementsFillHelper.ResolveDialogNodes(segment.BluetoothView?.BluetoothDialog);
            _scheduleFillHelper.FillScheduleParameters(segment.Schedule);
            // Group boxes inside Bluetooth modals receive only the plain parameter fill, not the
            // IO, geofence or file-transfer fills applied to the segment's own group box.
            segment.BluetoothView?.BluetoothModals?.Where(x => x.GroupBox != null).ToList()
                .ForEach(x => { _groupBoxFillHelper.FillGroupBoxParameters(x.GroupBox, listConfigurations); });
            _segmentElementsFillHelper.FillButton(segment.Button);
        }

        private void FillDialogs(LayoutMetadata metadata, Segment segment)
        {
            if (segment.BluetoothView == null)
            {
                return;
            }

            // The dialog document is fetched again for each segment that has a BluetoothView,
            // keyed by the layout's device family.
            var deviceDialogs = _documentsCollector.GetDocument<Dialogs.Dialogs>(metadata.DeviceFamily, true);
            var dialogName = (string)segment.BluetoothView.Dialog;
            var dialog = deviceDialogs?.Dialog.FirstOrDefault(x => x.Name == dialogName);
            // If no dialog matches the name, any BluetoothDialog already on the view is kept.
            if (dialog != null)
            {
                segment.BluetoothView.BluetoothDialog = dialog;
            }
        }

        /// <summary>
        /// The three lookups are independent. When both a parameter and a list component are found,
        /// the list component is assigned last and replaces the parameter as segment.Component.
        /// Tooltip and placeholder are written onto the returned objects themselves.
        /// </summary>
        private void FillSegmentComponents(Segment segment, List<ListConfiguration> listConfigurations)
        {
            var parameter = _uiItemsParser.GetParameterById(segment.ParameterId);
            if (parameter != null)
            {
                parameter.Tooltip = segment.Tooltip;
                parameter.Placeholder = segment.Placeholder;
                segment.Component = parameter;
                UiItemsParser.CopyUiControlAttributes(parameter, segment);
            }

            var component = _uiItemsParser.GetListComponent(segment.ListId, segment.IsComponentComposite,
                listConfigurations);
            if (component != null)
            {
                component.Tooltip = segment.Tooltip;
                component.Placeholder = segment.Placeholder;
                segment.Component = component;
                UiItemsParser.CopyUiControlAttributes(component, segment);
            }

            var parameterByGuid = _uiItemsParser.GetParameterByGuid(segment.TableId);
            if (parameterByGuid is TableControl table)
            {
                segment.Table = table;
                UiItemsParser.CopyUiControlAttributes(parameterByGuid, segment);
            }

            AddIoItems(segment);
        }

        private void AddIoItems(Segment segment)
        {
            // A match by AVL id takes precedence and returns early, so the IoId and CanId lookups
            // are skipped. Otherwise IoId and CanId are resolved independently, and both can be
            // set.
            var ioItem = _uiItemsParser.GetIoItemByAvlId(segment.IoAvlId);
            if (ioItem != null)
            {
                // For example, AVL id 239 gives 239 * 100 + 1000000 = 1023900.
                ioItem.IoId = CalculateParameterId(segment.IoAvlId);
                ioItem.Tooltip = segment.Tooltip;
                segment.IOItem = ioItem;
                return;
            }

            var ioId = _uiItemsParser.GetIoItemById(segment.IoId);
            if (ioId != null)
            {
                ioId.Tooltip = segment.Tooltip;
                segment.IOItem = ioId;
            }

            var canId = _uiItemsParser.GetIoItemById(segment.CanId);
            if (canId != null)
            {
                canId.Tooltip = segment.Tooltip;
                segment.CanItem = canId;
            }
        }

        /// <summary>
        /// The result stays within int range for avlId values up to 21464836.
        /// </summary>
        private static int CalculateParameterId(int avlId)
        {
            // all IO parameters ids start from million and divisible by hundred
            return avlId * 100 + 1000000;
        }
    }
}
