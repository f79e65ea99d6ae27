/*
 * Links metadata segment elements to parsed UI components. Each fill method takes one kind of
 * element (modal panel, eco calculator, range slider, custom table, button, LLS calibration or
 * dialog), looks up the components it refers to through the injected parser, and stores them on
 * that element. Failed lookups are mostly skipped, leaving the element without that component.
 * Dialog resolution instead marks nodes Hidden and prunes them. The parser must already hold its
 * parsed and filtered item lists before any of these methods run.
 */
using System.Collections.Generic;
using System.Linq;
using MetadataGenerator.Base;
using MetadataGenerator.Collections;
using MetadataGenerator.Dialogs;
using MetadataGenerator.Metadata;
using MetadataGenerator.Metadata.Custom;
using MetadataGenerator.Metadata.EcoCalculatorModels;
using MetadataGenerator.Metadata.SliderModels;

namespace MetadataGenerator.Helpers
{
    /// <summary>
    /// Responsible for completing the connection between the metadata segment and the user interface components defined in plugins.xml file.
    /// </summary>
    public class SegmentElementsFillHelper
    {
        private readonly IUiItemsParser _itemsParser;

        /// <summary>
        /// The constructor which is setting up UiItemsParser reference.
        /// </summary>
        /// <param name="itemsParser"></param>
        public SegmentElementsFillHelper(IUiItemsParser itemsParser)
        {
            _itemsParser = itemsParser;
        }

        /// <summary>
        /// Fills the modal segment with parameters.
        /// </summary>
        /// <param name="modal">Modal segment for filling.</param>
        internal void FillModalParameters(ModalPanel modal)
        {
            if (modal == null)
            {
                return;
            }

            // Components is created lazily, so a modal whose parameters all fail to resolve keeps
            // a null Components list.
            foreach (var pr in modal.Parameters)
            {
                var comp = _itemsParser.GetParameterById(pr.Id); 

                if (comp != null)
                {
                    if (modal.Components == null)
                    {
                        modal.Components = new List<Component>();
                    }

                    // Placeholder and tooltip from the metadata overwrite those on the parser's
                    // stored component, even when the metadata values are null.
                    comp.Placeholder = pr.Placeholder;
                    comp.Tooltip = pr.Tooltip;
                    modal.Components.Add(comp);
                }
            }
        }
        
        internal void FillModalWithGeofenceParameters(ModalPanel modal)
        {
            if (modal == null)
            {
                return;
            }

            foreach (var pr in modal.Parameters)
            {
                // Geofence lookups go by field name, such as Radius or Polygon, instead of by
                // numeric id, and no placeholder or tooltip is copied.
                var comp = _itemsParser.GetGeofenceParameterById(pr.GeofenceId);

                if (comp != null)
                {
                    modal.Components ??= new List<Component>();
                    modal.Components.Add(comp);
                }
            }
        }

        /// <summary>
        /// Fills the EcoCalculator segment with the required components.
        /// </summary>
        /// <param name="calculator"></param>
        public void FillCalculatorParameters(EcoCalculator calculator)
        {
            if (calculator == null)
            {
                return;
            }

            // Unlike the modal methods, the list is created up front, so a calculator whose three
            // outputs all fail still gets an empty, non-null Components list.
            if (calculator.Components == null)
            {
                calculator.Components = new List<Component>();
            }

            // Outputs are added in the fixed order acceleration, braking, cornering; a missing one
            // is skipped, so later entries shift forward instead of leaving a gap.
            var comp = _itemsParser.GetParameterById(calculator.OutputParameters.AccelerationId);
            if (comp != null)
            {
                calculator.Components.Add(comp);
            }

            comp = _itemsParser.GetParameterById(calculator.OutputParameters.BrakingId);
            if (comp != null)
            {
                calculator.Components.Add(comp);
            }

            comp = _itemsParser.GetParameterById(calculator.OutputParameters.CorneringId);
            if (comp != null)
            {
                calculator.Components.Add(comp);
            }
        }

        /// <summary>
        /// Fills RangeSlider segment with the required components.
        /// </summary>
        /// <param name="rangeSlider"></param>
        public void FillRangeSliderThumbs(RangeSlider rangeSlider)
        {
            if (rangeSlider == null)
            {
                return;
            }

            foreach (var thumb in rangeSlider.Thumbs)
            {
                // The result is assigned even when null, so an unresolved thumb ends up with no
                // component.
                thumb.Component = _itemsParser.GetParameterById(thumb.ParameterId);
            }
        }

        /// <summary>
        /// Adds LLS Calibration.
        /// </summary>
        /// <param name="segment"></param>
        public void AddLlsCalibration(Segment segment)
        {
            if (segment.LlsCalibration == null)
            {
                return;
            }

            // Nothing is added here. The calibration is kept only when an IO item with its IoId
            // exists and is cleared otherwise, including when IoId is 0, which the parser treats
            // as no id.
            var calibration = _itemsParser.GetIoItemById(segment.LlsCalibration.IoId);
            if (calibration == null)
            {
                segment.LlsCalibration = null;
            }
        }

        /// <summary>
        /// Adds a link between a metadata custom table and the corresponding component.
        /// </summary>
        public void FillCustomTableWithParameters(List<CustomTable> customTables)
        {
            if (customTables == null) return;

            foreach (var table in customTables)
            {
                foreach (var row in table.Rows)
                {
                    // Column ids step by the table's Increment from the row's base id; for
                    // ParameterId 100, Increment 10 and ColumnCount 3 the lookups are 100, 110 and
                    // 120. Unresolved columns are skipped, so Components can be shorter than
                    // ColumnCount.
                    int counter = 0;
                    for (int j = 0; j < table.ColumnCount; j++)
                    {
                        var comp = _itemsParser.GetParameterById(row.ParameterId + counter);
                        counter += table.Increment;

                        if (comp != null)
                        {
                            comp.Placeholder = row.Placeholder;
                            row.Components.Add(comp);
                        }
                    }
                }
            }
        }

        public void FillButton(Button button)
        {
            if (button == null)
            {
                return;
            }

            // Acknowledgement id, timeout and the label used as Name come from the first custom
            // button whose request id matches ignoring case; with no match the button is left as
            // it is.
            var customButton = _itemsParser.GetCustomButtonByRequestId(button.RequestId);
            if (customButton == null)
            {
                return;
            }

            button.ResponseAckId = customButton.ResponseAckId;
            button.Timeout = customButton.Timeout;
            button.Name = customButton.Label;
        }

        public void ResolveDialogNodes(Dialog dialog)
        {
            if (dialog == null)
            {
                return;
            }

            // Top-level nodes are not themselves checked or removed, only their descendants are; a
            // top-level node becomes Hidden only if all of its children get removed.
            foreach (var node in dialog.Nodes)
            {
                //First of all start resolving the DialogNodes & Mark Hidden if neccessary.
                HideAndRemoveDialogNodes(node);
            }
        }

        private void HideAndRemoveDialogNodes(DialogNode dialogNode)
        {
            if (dialogNode == null)
            {
                return;
            }

            foreach (var node in dialogNode.Nodes)
            {
                // A BindToParameter of 0 means no parameter binding, so the lookup is skipped.
                if (node.BindToParameter != 0)
                {
                    ResolveGetParameterById(node);
                }

                //checks if there is a Guid (bindtoguid)
                if (!string.IsNullOrEmpty(node.BindToGuid) &&
                    _itemsParser.GetParameterByGuid(node.BindToGuid) == null)
                {
                    // A non-empty guid that names no parsed component hides the node.
                    node.Hidden = true;
                }

                //resolve sublist dialogNodes
                if (!string.IsNullOrEmpty(node.BindToList))
                {
                    ResolveBindToList(node);
                }

                //resolve recursively
                HideAndRemoveDialogNodes(node);
            }

            // The recursive call runs before this for every child, so each child has already
            // pruned its own children and may have turned Hidden for having none left; this
            // removal then drops it from the current level.
            RemoveHiddedNodes(dialogNode);
        }

        private void RemoveHiddedNodes(DialogNode dialogNode)
        {
            // Removal and the hiding of an emptied parent happen only when some child was hidden,
            // so a node that never had children is not hidden here.
            if (dialogNode.Nodes.Any(x => x.Hidden))
            {
                dialogNode.Nodes.RemoveAll(x => x.Hidden);
                //if there are no more nodes left, we need to hide dialogNode
                if (!dialogNode.Nodes.Any())
                {
                    dialogNode.Hidden = true;
                }
            }
        }

        private void ResolveBindToList(DialogNode node)
        {
            // BindToList may name several lists separated by commas, each trimmed; for "A, B" the
            // node is hidden only when neither A nor B resolves to a list.
            if (node.BindToList.Split(",").All(x => _itemsParser.GetListComponent(x.Trim()) == null))
            {
                node.Hidden = true;
            }
        }

        private void ResolveGetParameterById(DialogNode node)
        {
            var parameter = _itemsParser.GetParameterById(node.BindToParameter);
            if (parameter == null)
            {
                node.Hidden = true;
            }

            if (!string.IsNullOrEmpty(node.BindToCollectionItem))
            {
                // Each collection item's Value is compared as a string; a missing parameter, a
                // missing collection config or no equal value all make the expression not true and
                // hide the node.
                if (parameter?.CollectionConfig?.CollectionItems.Any(x =>
                        x.Value.ToString() == node.BindToCollectionItem) != true)
                {
                    node.Hidden = true;
                }
            }
        }
    }
}
