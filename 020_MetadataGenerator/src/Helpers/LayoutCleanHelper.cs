/*
 * Prunes a LayoutMetadata tree from the leaves upward, from segments to blocks, frames and menu
 * items. First, each segment's contents (group boxes, schedules, range sliders, modals, manual
 * geofences, buttons, password boxes) are trimmed or set to null. Then segments that are empty or
 * fail their VisibleWhen expression are removed. After that come blocks without content, frames
 * without blocks or switch, and menu items whose segments hold no real content. Decisions depend
 * on the connected CurrentDevice, on dynamic feature flags and on the HideEvaluationMenus setting.
 * Each list is snapshotted before removal so the removed blocks and frames can be trace-logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Configurator.Shared.Configuration;
using Configurator.Shared.Device;
using EnsureThat;
using MetadataGenerator.Base;
using MetadataGenerator.Metadata;
using MetadataGenerator.Metadata.ModelBases;
using MetadataGenerator.Metadata.ScheduleModels;
using MetadataGenerator.Metadata.SliderModels;
using NLog;

namespace MetadataGenerator.Helpers
{
    /// <summary>
    /// Removed obsolete / empty Layout elements (Menu items, Frames, Blocks, TabGroups...)
    /// </summary>
    public class LayoutCleanHelper : ILayoutCleanHelper
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly CurrentDevice _currentDevice;
        private readonly IDynamicFeaturesChecker _featuresChecker;
        private readonly bool _hideEvaluationMenus;
        /// <summary>
        /// Read once in the constructor; when set, every VisibleWhen expression counts as true and
        /// no expression is evaluated.
        /// </summary>
        private readonly bool _evaluateAllVisibleWhenExpressionsAsTrue;

        /// <summary>
        /// The configuration is only read for HideEvaluationMenus, and both feature settings are
        /// fixed for the helper's lifetime.
        /// </summary>
        public LayoutCleanHelper(CurrentDevice currentDevice, BasicDralavoConfiguration basicDralavoConfiguration, IDynamicFeaturesChecker featuresChecker)
        {
            _currentDevice = currentDevice;
            _featuresChecker = featuresChecker;
            _hideEvaluationMenus = EnsureArg6.IsNotNull(basicDralavoConfiguration, null, nameof(basicDralavoConfiguration)).HideEvaluationMenus;
            EnsureArg6.IsNotNull(featuresChecker, null, nameof(featuresChecker));

            _evaluateAllVisibleWhenExpressionsAsTrue = featuresChecker.HasFeatureFlag(DynamicFeature.EvaluateAllVisibleWhenExpressionsAsTrue);
        }

        /// <summary>
        /// Order matters: blocks are cleaned before frames are judged, and frames before menu
        /// items, so each level's emptiness test sees its already-pruned children.
        /// </summary>
        public void CleanupLayout(LayoutMetadata layoutMetadata)
        {
            if (layoutMetadata?.MenuItems == null)
            {
                return;
            }

            // Remove empty layout elements (Menu items, Frames, Blocks ...)
            foreach (var menuItem in layoutMetadata.MenuItems.Where(m => m.Frames != null))
            {
                // Snapshot taken before removal so TraceRemovedElements can report which frames
                // went away.
                var currentFrames = menuItem.Frames.ToArray();

                // Frames
                foreach (var frame in menuItem.Frames.Where(f => f.Blocks != null))
                    HandleSegments(frame);
                // Frames whose Blocks list is null are not cleaned above but still go through
                // ShouldRemoveFrame, where a null Blocks counts as empty.
                menuItem.Frames.RemoveAll(ShouldRemoveFrame);
                TraceRemovedElements(menuItem, currentFrames, menuItem.Frames);
            }

            // Menu items
            layoutMetadata.MenuItems.RemoveAll(ShouldRemoveMenuItem);
        }

        /// <summary>
        /// Drops the range slider when none of its thumbs is bound to a component.
        /// </summary>
        private static void HandleRangeSliders(Segment segment)
        {
            if (segment.RangeSlider == null)
                return;

            if (!segment.RangeSlider.Thumbs.Any(t => t.Component != null))
                segment.RangeSlider = null;
        }

        /// <summary>
        /// Nulls every schedule part that is incomplete; for example, Daylight set with TimeZone
        /// null removes Settings and therefore the whole schedule.
        /// </summary>
        private static void HandleSchedule(Segment segment)
        {
            if (segment.Schedule == null)
                return;

            if (segment.Schedule.Settings.Daylight == null || segment.Schedule.Settings.TimeZone == null)
                segment.Schedule.Settings = null;

            // A weekday row survives only if Status, Start and End are all present.
            segment.Schedule.Weekdays.RemoveAll(w => w.Status == null || w.Start == null || w.End == null);

            if (segment.Schedule.StartSettings.Month == null || segment.Schedule.StartSettings.Week == null || segment.Schedule.StartSettings.Day == null || segment.Schedule.StartSettings.Time == null)
                segment.Schedule.StartSettings = null;

            if (segment.Schedule.EndSettings.Month == null || segment.Schedule.EndSettings.Week == null || segment.Schedule.EndSettings.Day == null || segment.Schedule.EndSettings.Time == null)
                segment.Schedule.EndSettings = null;

            // The schedule depends only on Settings here; the weekday list and the start and end
            // settings being removed do not drop it.
            if (segment.Schedule.Settings == null)
                segment.Schedule = null;
        }

        /// <summary>
        /// Evaluated after segment cleanup, so a block whose segments were all removed, with no
        /// switch and no SMS list, is deleted.
        /// </summary>
        private static bool ShouldRemoveBlock(Block block)
        {
            return block.SwitchComponent == null && !block.Segments.Any() && block.SmsEventList == null;
        }

        /// <summary>
        /// Compares a snapshot with the current children and logs the removed ones only when the
        /// count dropped, e.g. 5 frames before and 3 after gives "2 Frame(s) removed from ...".
        /// </summary>
        private static void TraceRemovedElements(LayoutBase parent, IEnumerable<LayoutBase> childrenBefore, IEnumerable<LayoutBase> childrenAfter)
        {
            // Both sides are materialised into arrays, so the deferred trace message is built from
            // fixed contents.
            var before = childrenBefore as LayoutBase[] ?? childrenBefore.ToArray();
            var after = childrenAfter as LayoutBase[] ?? childrenAfter.ToArray();

            if (before.Length > after.Length)
            {
                // The message builder runs only if trace logging is enabled.
                Logger.Trace(() =>
                {
                    // The type name is taken from the first child in the snapshot, which need not
                    // be one of the removed elements.
                    var sb = new StringBuilder()
                        .AppendLine($"{before.Length - after.Length} {before.First().GetType().Name}(s) removed from {parent.GetType().Name} `{parent.Name}`:");
                    foreach (var elem in before.Except(after))
                    {
                        sb.AppendLine($"\t{elem.Name}");
                    }

                    return sb.ToString();
                });
            }
        }

        /// <summary>
        /// Used to remove segments: a segment counts as empty when its VisibleWhen fails, or when
        /// it has no content, BluetoothView, LinkBox or Label.
        /// </summary>
        private bool IsSegmentEmpty(Segment segment)
        {
            if (!PassesVisibleWhenCriteria(segment.VisibleWhen))
            {
                return true;
            }

            if (IsSegmentEmptyIgnoringBluetoothView(segment)
                && segment.BluetoothView == null
                && segment.LinkBox == null
                && segment.Label == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks only the content members; BluetoothView, LinkBox and Label are ignored, so a
        /// segment holding just those still counts as empty.
        /// </summary>
        private bool IsSegmentEmptyIgnoringBluetoothView(Segment segment)
        {
            if (segment.Component == null
                && segment.GroupBox == null
                && segment.Modal == null
                && segment.EcoCalculator == null
                && segment.Schedule == null
                && segment.IOItem == null
                && segment.CanItem == null
                && segment.Table == null
                && segment.PasswordBox == null
                && segment.RangeSlider == null
                && segment.LlsCalibration == null
                && segment.ManualGeofence == null
                && segment.Button == null
                && segment.UIWidget == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A missing expression or the evaluate-as-true feature flag always passes; otherwise the
        /// expression is evaluated against the current device.
        /// </summary>
        private bool PassesVisibleWhenCriteria(string visibleWhen)
        {
            if (_evaluateAllVisibleWhenExpressionsAsTrue || string.IsNullOrEmpty(visibleWhen))
            {
                return true;
            }

            try
            {
                // A new evaluator is created for every expression.
                var evaluator = new ExpressionEvaluator(_currentDevice);
                return evaluator.EvaluateBool(visibleWhen);
            }
            catch (Exception ex)
            {
                // An expression that throws is logged and treated as false, so its segment is
                // removed.
                Logger.Error($"Failed to evaluate expression `{visibleWhen}` : {ex.Message}.");
                return false;
            }
        }

        /// <summary>
        /// Geozone segments have their own content list, including GeoCoordinates, LinkBox and
        /// Label, and no VisibleWhen check.
        /// </summary>
        private static bool IsGeozoneSegmentEmpty(Segment geozoneSegment)
        {
            if (geozoneSegment.Component == null
                && geozoneSegment.GroupBox == null
                && geozoneSegment.Modal == null
                && geozoneSegment.Table == null
                && geozoneSegment.LinkBox == null
                && geozoneSegment.Label == null
                && geozoneSegment.ManualGeofence == null
                && geozoneSegment.GeoCoordinates == null)
            {
                return true;
            }

            return false;
        }

        private bool ShouldRemoveMenuItem(MenuItem menuItem)
        {
            // All is true for an empty sequence, so a menu item with no segments, or with only
            // labels, links or Bluetooth views, is removed.
            if (
                menuItem.Frames
                    .SelectMany(f => f.Blocks)
                    .SelectMany(b => b.Segments)
                    .All(IsSegmentEmptyIgnoringBluetoothView))
            {
                return true;
            }

            // Evaluation menus are hidden only when the configuration asks for it.
            if (_hideEvaluationMenus && menuItem.Evaluation)
            {
                return true;
            }

            return !menuItem.Frames.Any();
        }

        private bool ShouldRemoveFrame(Frame frame)
        {
            // hide "Evaluation"
            if (_hideEvaluationMenus && frame.Evaluation)
            {
                return true;
            }

            // A frame with a switch component is kept even without blocks.
            return frame.SwitchComponent == null && frame.Blocks?.Any() != true;
        }

        private void HandleSegments(Frame frame)
        {
            // Snapshot for tracing removed blocks.
            var currentBlocks = frame.Blocks.ToArray();

            foreach (var block in frame.Blocks)
            {
                // Segments
                RemoveEmptySegments(block.Segments);

                // SmsEventList
                if (block.SmsEventList != null)
                {
                    RemoveEmptySegments(block.SmsEventList.Segments);

                    // An SMS event list left with no segments is dropped, so ShouldRemoveBlock can
                    // count it as absent.
                    if (block.SmsEventList.Segments?.Any() != true)
                        block.SmsEventList = null;
                }
            }

            // Blocks
            frame.Blocks.RemoveAll(ShouldRemoveBlock);
            TraceRemovedElements(frame, currentBlocks, frame.Blocks);
        }

        private void RemoveEmptySegments(List<Segment> segments)
        {
            // Each segment's parts are trimmed first, so the emptiness test that follows sees
            // parts that were set to null here.
            foreach (var segment in segments)
            {
                HandleGroupboxes(segment);
                HandleSchedule(segment);
                HandleRangeSliders(segment);
                HandleModals(segment);
                HandleManualGeofences(segment);
                HandleButton(segment);
                HandlePasswordBox(segment);
            }

            //Segments
            segments.RemoveAll(IsSegmentEmpty);
        }



        /// <summary>
        /// The group box is removed only when GroupBoxFillHelper flagged it and filtering left no
        /// components; an unflagged empty box stays.
        /// </summary>
        private void HandleGroupboxes(Segment segment)
        {
            if (segment.GroupBox == null)
            {
                return;
            }

            HandleGroupBox(segment.GroupBox);

            if (segment.GroupBox.RemoveGroupBox && segment.GroupBox.Components.Count == 0)
            {
                segment.GroupBox = null;
            }
        }

        private void HandleGroupBox(GroupPanel groupBox)
        {
            FilterComponents(groupBox.Components);
        }

        /// <summary>
        /// Cleans modals inside geozone segments and then removes geozone segments that are empty;
        /// the ManualGeofence itself is kept even when none remain.
        /// </summary>
        private void HandleManualGeofences(Segment segment)
        {
            if (segment.ManualGeofence?.ManualGeozones == null)
            {
                return;
            }

            foreach (var geozoneSegment in segment.ManualGeofence.ManualGeozones.Segments)
            {
                HandleModals(geozoneSegment);
            }

            segment.ManualGeofence.ManualGeozones.Segments.RemoveAll(IsGeozoneSegmentEmpty);
        }

        /// <summary>
        /// A button without a ResponseAckId is removed.
        /// </summary>
        private static void HandleButton(Segment segment)
        {
            if (segment.Button == null)
            {
                return;
            }

            if (segment.Button.ResponseAckId == null)
                segment.Button = null;
        }

        /// <summary>
        /// Filters the modal's components and drops the modal if none are left; a null component
        /// list is replaced by a temporary one, so nothing is filtered.
        /// </summary>
        private void HandleModals(Segment segment)
        {
            if (segment.Modal == null)
            {
                return;
            }

            FilterComponents(segment.Modal.Components ?? new List<Component>());

            if (segment.Modal.Components?.Any() != true)
                segment.Modal = null;
        }

        private void FilterComponents(List<Component> components)
        {
            components.RemoveAll(component => !AcceptComponent(component));
        }

        /// <summary>
        /// A component is rejected if it is null, if the connected device does not report its
        /// ParameterId, or if it is a FileTransfer whose Guid is null.
        /// </summary>
        private bool AcceptComponent(Component component)
        {
            if (component == null)
            {
                return false;
            }

            if (!string.IsNullOrEmpty(component.ParameterId))
            {
                // Parameter support is checked only while a device is connected; otherwise
                // components with a ParameterId are kept.
                if (_currentDevice?.Connected == true)
                {
                    if (_currentDevice?.ParameterResponses.ContainsKey(component.ParameterId) == false)
                    {
                        Logger.Warn($"{component.GetType().Name} component `{component.Label}` will be removed because parameter with id={component.ParameterId} is not supported by the device {_currentDevice.FmType}, FW {_currentDevice.FirmwareVersionString}, configuration {_currentDevice.ConfigurationVersion}");
                        return false;
                    }
                }
            }

            // do not show download / upload buttons for file transfer
            if (component is FileTransfer && component.Guid == null)
            {
                // FileTransfer Guids are nulled by GroupBoxFillHelper.FillGroupBoxFileTransfers
                // when no matching parameter exists.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Password boxes are kept for a disconnected device, for a null device and for any family
        /// other than Fmtc; only a connected Fmtc device is checked.
        /// </summary>
        private void HandlePasswordBox(Segment segment)
        {
            if (segment.PasswordBox == null)
                return;

            // Not valid if device is not yet identified
			if (_currentDevice?.Connected == false)
			{
                return;
			}

			// remove PasswordBoxes for non FMTC devices
			if (_currentDevice?.DeviceFamily != Configurator.Base.Device.DeviceFamily.Fmtc)
                return;

            // The feature flag is checked against the device family and firmware version; without
            // it, the password box is removed.
            if (!_featuresChecker.HasFeatureFlag(DynamicFeature.PasswordBoxWhenValueProtection, _currentDevice.DeviceFamily, _currentDevice.FirmwareVersionString))
            {
                segment.PasswordBox = null;
            }
        }

    }
}
