/*
 * Runs after the main mapping to fill in derived values on layout components: tooltips for
 * dependent components, CAN and SMS parameter ids and child metadata of IO items, collection
 * membership and table labels. ResolveIoItemParameterIds resolves an IO item's child ids in a
 * fixed order of four private steps, and only some of them use the resolver.
 * SetContainingCollectionNames writes ContainingCollectionName, which CreateDisabledTooltips
 * reads, so it should run first if tooltips are to name their collection. UpdateTableControl
 * numbers the columns and uses the first column's labels to fill blank labels in the later
 * columns.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.LayoutModels;
using Configurator.LayoutModels.Disablable;
using Configurator.LayoutModels.Enums;
using Configurator.LayoutModels.IoItems;
using Configurator.LayoutModels.Localization;
using Configurator.Shared.Parameters;
using Configurator.LayoutModels.Extensions;
using Configurator.Shared.Models.LayoutModel;
using CollectionItem = Configurator.LayoutModels.Collection.CollectionItem;

namespace Configurator.Core.Helpers.AfterMaps
{
    /// <summary>
    /// Provides methods for mapping component properties after the main mapping process.
    /// </summary>
    public static class ComponentAfterMaps
    {
        /// <summary>
        /// Creates disabled tooltips for dependable components.
        /// </summary>
        /// <param name="component">The component to create tooltips for.</param>
        public static void CreateDisabledTooltips(IDisablable component)
        {
            // Components that are not dependent are left with their DisabledTooltip as it is.
            if (!component.IsDependent()) return;
            // Stays null unless the component is a CollectionItem.
            var container = (component as CollectionItem)?.ContainingCollectionName;
            // A numeric GoToTooltip such as "3" gives an id delta of 3. If it is not numeric, a
            // tooltip with delta 0 is made only when VisibilityDependOnIdDelta is set, and
            // otherwise nothing changes.
            if (int.TryParse(component.GoToTooltip, out var idDelta))
                component.DisabledTooltip = new DisabledTooltip(component.DependenceName, container, idDelta);
            else if(component.VisibilityDependOnIdDelta != null)
                component.DisabledTooltip = new DisabledTooltip(component.DependenceName, container, 0);
        }

        /// <summary>
        /// Only DropDownCollection is rewritten, to NumericParameter. Every other component type is
        /// left unchanged.
        /// </summary>
        public static void CheckForDropDownCollection(LayoutModels.Component component)
        {
            if(component.ComponentType == ComponentType.DropDownCollection)
                component.ComponentType = ComponentType.NumericParameter;
        }
        
        /// <summary>
        /// HandleSmsItems may set Phone and Text to null, so any later step that checks them for
        /// null skips them.
        /// </summary>
        public static void ResolveIoItemParameterIds(IoItem ioItem, IIoParameterIdsResolver resolver)
        {
            HandleMainIoElements(ioItem, resolver);
            HandleCustomOptions(ioItem);
            HandleSmsItems(ioItem);
            HandleCanItems(ioItem);
        }
        private static void HandleCustomOptions(IoItem ioItem)
        {
            // A null or empty list does nothing. Each option's id is IoId plus its Offset, e.g.
            // IoId 1000 and Offset 2 give 1002.
            if(ioItem.CustomOptions?.Any() == true)
                foreach (var option in ioItem.CustomOptions)
                    option.ParameterId = ioItem.IoId + option.Offset;
        }

        private static void HandleMainIoElements(IoItem ioItem, IIoParameterIdsResolver resolver)
        {
            if (ioItem.Priority != null) 
                ioItem.Priority.ParameterId = resolver.GetPriorityParameterId(ioItem.IoId);
            if (ioItem.Operand != null)
            {
                // A nonzero Offset wins over the resolver, e.g. IoId 200 and Offset 5 give 205.
                // Only an Offset of 0 falls back to GetOperandParameterId.
                if(ioItem.Operand.Offset != 0)
                    ioItem.Operand.ParameterId = ioItem.IoId + ioItem.Operand.Offset;
                else
                    ioItem.Operand.ParameterId = resolver.GetOperandParameterId(ioItem.IoId);
            }
            if (ioItem.HighLevel != null)
            {
                ioItem.HighLevel.ParameterId = resolver.GetHighLevelParameterId(ioItem.IoId);
                // When both levels exist they are cross-linked: HighLevel.MinId gets the low
                // level's id as a string, and below LowLevel.MaxId gets the high level's id.
                if (ioItem.LowLevel != null) 
                    ioItem.HighLevel.MinId = resolver.GetLowLevelParameterId(ioItem.IoId).ToString();
            }
            if (ioItem.LowLevel != null)
            {
                ioItem.LowLevel.ParameterId = resolver.GetLowLevelParameterId(ioItem.IoId);
                if (ioItem.HighLevel != null) 
                    ioItem.LowLevel.MaxId = resolver.GetHighLevelParameterId(ioItem.IoId).ToString();
            }
            if (ioItem.EventOnly != null) 
                ioItem.EventOnly.ParameterId = resolver.GetEventOnlyParameterId(ioItem.IoId);
            if (ioItem.AveragingConstant != null) 
                ioItem.AveragingConstant.ParameterId = resolver.GetAveragingConstantParameterId(ioItem.IoId);
        }

        private static void HandleCanItems(IoItem ioItem)
        {
            // CAN children use fixed offsets from IoId, e.g. IoId 500 gives CanType 500, DataMask
            // 501, CanId 502, CanSrc 503 and TimeInterval 506.
            if (ioItem.CanType != null) 
                ioItem.CanType.ParameterId = ioItem.IoId;
            if (ioItem.DataMask != null) 
                ioItem.DataMask.ParameterId = ioItem.IoId + 1;
            if (ioItem.CanId != null) 
                ioItem.CanId.ParameterId = ioItem.IoId + 2;
            if (ioItem.CanSrc != null) 
                ioItem.CanSrc.ParameterId = ioItem.IoId + 3;
            if (ioItem.TimeInterval != null) 
                ioItem.TimeInterval.ParameterId = ioItem.IoId + 6;
        }

        private static void HandleSmsItems(IoItem ioItem)
        {
            // An SmsEventId of 0 removes Phone and Text from the item altogether.
            if (ioItem.SmsEventId == 0)
            {
                ioItem.Phone = null;
                ioItem.Text = null;
            }
            else
            {
                if (ioItem.Phone != null) 
                    ioItem.Phone.ParameterId = ioItem.SmsEventId - 1000;
                if (ioItem.Text != null)
                {
                    ioItem.Text.ParameterId = ioItem.SmsEventId;
                    // Text.Default is replaced only when DefaultText is non-empty.
                    if(!string.IsNullOrEmpty(ioItem.DefaultText))
                        ioItem.Text.Default = ioItem.DefaultText;
                }
            }
        }

        /// <summary>
        /// Every non-null child gets the IO item's LocalizationKey and a fixed IoType string for
        /// its role. Each child is cast to Localized before the key is set, and the cast throws if
        /// a child is not a Localized.
        /// </summary>
        public static void CopyIoItemLocalizationKeyToChildComponents(IoItem ioItem)
        {
            if (ioItem.Priority != null)
            {
                ((Localized)ioItem.Priority).LocalizationKey = ioItem.LocalizationKey;
                ioItem.Priority.IoType = "IoPriority";
            }

            if (ioItem.Operand != null)
            {
                ((Localized)ioItem.Operand).LocalizationKey = ioItem.LocalizationKey;
                ioItem.Operand.IoType = "IoOperand";
            }

            if (ioItem.HighLevel != null)
            {
                ((Localized)ioItem.HighLevel).LocalizationKey = ioItem.LocalizationKey;
                ioItem.HighLevel.IoType = "IoHighLevel";
            }

            if (ioItem.LowLevel != null)
            {
                ((Localized)ioItem.LowLevel).LocalizationKey = ioItem.LocalizationKey;
                ioItem.LowLevel.IoType = "IoLowLevel";
            }

            if (ioItem.EventOnly != null)
            {
                ((Localized)ioItem.EventOnly).LocalizationKey = ioItem.LocalizationKey;
                ioItem.EventOnly.IoType = "IoEventOnly";
            }

            if (ioItem.AveragingConstant != null)
            {
                ((Localized)ioItem.AveragingConstant).LocalizationKey = ioItem.LocalizationKey;
                ioItem.AveragingConstant.IoType = "IoAveragingConstant";
            }

            if (ioItem.Phone != null)
            {
                ((Localized)ioItem.Phone).LocalizationKey = ioItem.LocalizationKey;
                ioItem.Phone.IoType = "IoPhone";
            }

            if (ioItem.Text != null)
            {
                ((Localized)ioItem.Text).LocalizationKey = ioItem.LocalizationKey;
                ioItem.Text.IoType = "IoText";
            }

            if (ioItem.CanType != null)
            {
                ((Localized)ioItem.CanType).LocalizationKey = ioItem.LocalizationKey;
                ioItem.CanType.IoType = "IoCanType";
            }

            if (ioItem.DataMask != null)
            {
                ((Localized)ioItem.DataMask).LocalizationKey = ioItem.LocalizationKey;
                ioItem.DataMask.IoType = "IoDataMask";
            }

            if (ioItem.CanId != null)
            {
                ((Localized)ioItem.CanId).LocalizationKey = ioItem.LocalizationKey;
                ioItem.CanId.IoType = "IoCanId";
            }

            if (ioItem.CanSrc != null)
            {
                ((Localized)ioItem.CanSrc).LocalizationKey = ioItem.LocalizationKey;
                ioItem.CanSrc.IoType = "IoCanSrc";
            }

            if (ioItem.TimeInterval != null)
            {
                ((Localized)ioItem.TimeInterval).LocalizationKey = ioItem.LocalizationKey;
                ioItem.TimeInterval.IoType = "IoTimeInterval";
            }
        }
        
        /// <summary>
        /// Sets each item's ContainingCollectionName to the collection's Name, which
        /// CreateDisabledTooltips later passes into the tooltip.
        /// </summary>
        public static void SetContainingCollectionNames(LayoutModels.Collection.CollectionConfiguration collection)
        {
            foreach (var collectionItem in collection.CollectionItems)
                collectionItem.ContainingCollectionName = collection.Name;
        }

        /// <summary>
        /// The table's LocalizationKey comes from the source Label. Column 0 supplies the row
        /// labels, later columns have their blank labels filled from them, and columns get Index 0,
        /// 1, 2 and so on in order.
        /// </summary>
        public static void UpdateTableControl(MetadataGenerator.Base.TableControl src, Shared.Models.LayoutModel.TableControl dest)
        {
            ((Localized)dest).LocalizationKey = src.Label;
            int rowIndex = 0;
            var tableRowLabels = new List<string>();
            foreach (var column in dest.Columns)
            {
                if (rowIndex == 0)
                {
                    // The first column is not changed here; its labels are only read.
                    tableRowLabels = column.Components.Select(tableLabel => tableLabel.Label).ToList();
                }
                else
                {
                    TrySetRowInputLabels(column, tableRowLabels, dest.LocalizationKey);
                }

                // The counter goes up once per column, whatever branch was taken.
                column.Index = rowIndex++;
            }
        }
        private static void TrySetRowInputLabels(Column column, List<string> tableRowLabels, string tableLocalizationKey)
        {
            int componentIndex = 0;
            foreach (var tableElementComponent in column.Components)
            {
                // Only blank labels are filled, and only when the first column has a label at the
                // same position. For example, component 2 gets tableRowLabels[2] only if there are
                // at least three labels, and its LocalizationKey is set to that same label.
                if (string.IsNullOrEmpty(tableElementComponent.Label) && tableRowLabels.Count > componentIndex)
                {
                    tableElementComponent.Label = tableRowLabels[componentIndex];
                    ((Localized)tableElementComponent).LocalizationKey = tableElementComponent.Label;
                }
                // Every component gets the table key, including those that already had a label.
                tableElementComponent.TableLocalizationKey = tableLocalizationKey;
                componentIndex++;
            }
        }
    }
}
