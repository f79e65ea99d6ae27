/*
 * Builds an in-memory index of components parsed from configuration and answers lookups by
 * parameter id, guid, list name, geofence field, IO id and request id.
 * ParseUiItemsFromComponentItems and ParseIoItemsFromComponentItems clear and refill their lists
 * by walking nested and table components. PrepareParameterIdItems must then take the filtered
 * snapshot that the id, guid, list and geofence lookups read. Where several items match, most
 * lookups return the last one in traversal order. Parameter and guid lookups hand back the stored
 * instance, so callers' changes persist, while list lookups return deep clones and composite lists
 * are assembled on demand from single-parameter lookups.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Configurator.Shared.Extensions;
using Configurator.Shared.Helpers;
using MetadataGenerator.Base;
using MetadataGenerator.Collections;
using MetadataGenerator.Enums;
using MetadataGenerator.Lists;
using NLog;
using static System.String;

namespace MetadataGenerator.Helpers
{
    public class UiItemsParser : IUiItemsParser
    {
        private static readonly ILogger Log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Every component whose type ParseComponentType recognises, in traversal order; children
        /// of a nested component come before the component itself.
        /// </summary>
        private readonly List<Component> _uiItems;
        /// <summary>
        /// Every IOItem found, each listed before its own nested children.
        /// </summary>
        private readonly List<IOItem> _ioItems;

        /// <summary>
        /// Subset of _uiItems that has a ParameterId, Guid or ListConfig; null until
        /// PrepareParameterIdItems runs and not refreshed when _uiItems is parsed again.
        /// </summary>
        private List<Component> _uiParameterIdItems;


        public UiItemsParser()
        {
            _uiItems = new List<Component>();
            _ioItems = new List<IOItem>();
        }

        /// <summary>
        /// Applies a metadata parameter's settings to a UI control. Placeholder, Tooltip and Switch
        /// are always overwritten, even with null, while the visibility, go-to tooltip, collection
        /// style, condition and validation attributes take the parameter's value only when it has
        /// text and otherwise keep the control's own.
        /// </summary>
        public static void CopyUiControlAttributes(Component uiControl, Metadata.Parameter parameter)
        {
            // Copy ui control Attributes because ReferTo specifies current paramater but previous ones are given by the framework constructs. 
            uiControl.Placeholder = parameter.Placeholder;
            uiControl.Tooltip = parameter.Tooltip;
            uiControl.Switch = parameter.Switch;
            uiControl.VisibilityDependOn = OverrideVisibilityIfNecessary(uiControl.VisibilityDependOn, parameter.VisibilityDependOn);
            uiControl.VisibilityDependOnId = OverrideVisibilityIfNecessary(uiControl.VisibilityDependOnId, parameter.VisibilityDependOnId);
            uiControl.VisibilityDependOnValues = OverrideVisibilityIfNecessary(uiControl.VisibilityDependOnValues, parameter.VisibilityDependOnValues);
            uiControl.InvisibilityDependOnValues = OverrideVisibilityIfNecessary(uiControl.InvisibilityDependOnValues, parameter.InvisibilityDependOnValues);
            uiControl.VisibilityDependOnMask = OverrideVisibilityIfNecessary(uiControl.VisibilityDependOnMask, parameter.VisibilityDependOnMask);
            uiControl.VisibilityDependOnIdDelta = OverrideVisibilityIfNecessary(uiControl.VisibilityDependOnIdDelta, parameter.VisibilityDependOnIdDelta);
            uiControl.GoToTooltip = OverrideVisibilityIfNecessary(uiControl.GoToTooltip, parameter.GoToTooltip);
            uiControl.CollectionStyle = OverrideVisibilityIfNecessary(uiControl.CollectionStyle, parameter.CollectionStyle);
            uiControl.Condition = OverrideVisibilityIfNecessary(uiControl.Condition, parameter.Condition);
            uiControl.Validate = OverrideVisibilityIfNecessary(uiControl.Validate, parameter.Validate);
        }

        public void PrepareParameterIdItems()
        {
            // FindAll returns a new list, so this snapshot must be taken after
            // ParseUiItemsFromComponentItems; the lookups that read it never rebuild it.
            _uiParameterIdItems = _uiItems.FindAll((u) =>
                IsNullOrEmpty(u?.ParameterId) == false || IsNullOrEmpty(u?.Guid) == false || u?.ListConfig != null);
        }

        public IOItem GetIoItemByAvlId(int avlId)
        {
            // 0 is treated as no id and returns null without searching.
            if (avlId == 0)
            {
                return null;
            }

            // With duplicate AvlIds the last parsed IO item wins.
            return _ioItems.LastOrDefault((u) => u != null && u.AvlId == avlId);
        }

        public IOItem GetIoItemById(int ioId)
        {
            if (ioId == 0)
            {
                return null;
            }

            return _ioItems.LastOrDefault((u) => u != null && u.IoId == ioId);
        }

        public Component GetGeofenceParameterById(string geofenceId)
        {
            if (geofenceId == null)
            {
                return null;
            }

            // Only the first component whose runtime type is exactly Geozones is used; a subclass
            // of it would not match.
            var geofence = (_uiParameterIdItems
                ?.FirstOrDefault(x => x.GetType() == typeof(Geozones))) as Geozones;
            
            if (geofence == null)
            {
                return null;
            }

            Base.GeozoneItems.GeoItem control = null;

            // The id names a field of the geozone block; an unknown name leaves control null, and
            // null is returned.
            switch (geofenceId)
            {
                case "Priority": control = geofence.Priority; break;
                case "EventualRecords": control = geofence.EventualRecords; break;
                case "GenerateEvent": control = geofence.GenerateEvent; break;
                case "MaxSpeed": control = geofence.MaxSpeed; break;
                case "Radius": control = geofence.Radius; break;
                case "LongitudeX1": control = geofence.LongitudeX1; break;
                case "LongitudeX2": control = geofence.LongitudeX2; break;
                case "LatitudeY1": control = geofence.LatitudeY1; break;
                case "LatitudeY2": control = geofence.LatitudeY2; break;
                case "SendSmsTo": control = geofence.SendSmsTo; break;
                case "Polygon": control = geofence.Polygon; break;
                case "SmsText": control = geofence.SmsText; break;
                case "FrameBorder": control = geofence.FrameBorder; break;
                case "IoDependency": control = geofence.IoDependency; break;
                case "Overspeeding": control = geofence.Overspeeding; break;
                case "ShapeType": control = geofence.ShapeType; break;

            }

            if (control != null)
            {
                // The block's count, offset and start id are copied onto the chosen item each time
                // it is requested, so the item carries the layout of the geozone block it belongs
                // to.
                control.GeozonesCount = geofence.Count;
                control.GeozonesOffset = geofence.Offset;
                control.GeozonesStartId = geofence.StartId;
            }

            return control;
        }

        /// <summary>
        /// Searches for a component by given parameter Id. 
        /// If there is more than one component found, it returns the last found one.
        /// </summary>
        /// <param name="id"></param>
        /// <exception cref="FormatException">Thrown when list does have a ParameterId</exception>
        public Component GetParameterById(int? id)
        {
            // The numeric id is turned into text and compared with each stored ParameterId string,
            // so id 2184 matches only components whose ParameterId is exactly "2184".
            var filteredComponents =
                _uiParameterIdItems.Where(u => u.ParameterId?.Equals(id?.ToString() ?? Empty, StringComparison.InvariantCulture) == true)
                    .ToList();
            
            // Duplicates get special handling only when every match is a Collection or
            // DropDownList; mixed types fall through to the last match below.
            if (filteredComponents.Count > 1)
            {
                // If there are multiple components found with the same parameter id, we may want
                // to return the correct one. At the moment we are using
                // this metod to resolve only collections and lists which have associated "Visibility..." attributes. 
                // We are always returning the one for which we have the largest collection. 
                // It is done because, for example, if we have VisibilityDependOn="Model", and Parameter "UsedLine2" (2184) is set "In".
                // We are returning the Collection with [1 - 3, 9, 19, 20], rather than the empty collection with the same id with visibility dependency.
                if (filteredComponents.All(x => x is Collection or DropDownList))
                {
                    Log.Warn($"FilteredComponents count is {filteredComponents.Count} for paramereterId:{id}");
                    // The chosen component has its visibility attributes removed in place, so the
                    // stored instance stays changed for later lookups.
                    return FilterMultipleVisibilityCollections(filteredComponents);
                }
            }
            
            // A List component may be found through its ListConfig but must not be addressed by
            // parameter id; that configuration error is logged and thrown as FormatException
            // instead of being returned.
            var component = filteredComponents.LastOrDefault();
            
            //right now we are returning the last parameter id that we found
            if (component is List && component.ParameterId != null)
            {
                var error =
                    $"There is an error in configuration. List `{component.ListConfig?.Name}` cannot be referenced by parameter id (parameterId = {component.ParameterId}).";
                Log.Error(error);
                throw new FormatException(error);
            }

            return component;
        }

        /// <summary>
        /// Searches for a component by given guid. At the moment there can be only one component with provided Guid.
        /// </summary>
        public Component GetParameterByGuid(string guid)
        {
            // Returns the stored instance; if several components share a guid, the last one wins.
            return _uiParameterIdItems.LastOrDefault(u =>
                u.Guid?.Equals(guid ?? Empty, StringComparison.InvariantCulture) == true);
        }

        /// <summary>
        /// Returns component (list) from the prior parsed components. If no component was found returns null.
        /// </summary>
        /// <param name="listId">List component ID.</param>
        /// <param name="isComponentComposite">Flag indicating weather the list should be created out of multiple single parameters or not.</param>
        /// <param name="listConfigurations">List configurations for creating composite lists.</param>
        public Component GetListComponent(string listId, bool isComponentComposite = false, List<ListConfiguration> listConfigurations = null)
        {
            if (string.IsNullOrWhiteSpace(listId))
            {
                return null;
            }
            
            // Only components typed List whose ListConfig name equals listId exactly, with case
            // counted, are considered, and the last such one is used.
            var component = _uiParameterIdItems.LastOrDefault(u =>
                u.ComponentType == ComponentType.List &&
                u.ListConfig?.Name?.Equals(listId, StringComparison.InvariantCulture) == true);

            if (component != null)
            {
                // A JSON deep clone is returned so callers can change the list without altering
                // the stored component.
                return component.DeepCloneViaJson();
            }
            else if (isComponentComposite == false)
            {
                Log.Trace(() => $"Software configuration does not contain a list '{listId}'");
                return null;
            }
            else
            {
                // Only callers that allow composite lists reach this path; it builds the list from
                // listConfigurations instead of the parsed items.
                return CreateCompositeList(listId, listConfigurations);
            }
        }

        public void ParseUiItemsFromComponentItems(List<Component> items)
        {
            // Clearing first makes each parse replace the previous items instead of extending
            // them; PrepareParameterIdItems must run again afterwards to refresh the filtered
            // list.
            _uiItems.Clear();
            ParseUiItemsFromComponentItemsInternal(items);
        }

        public void ParseIoItemsFromComponentItems(List<Component> items)
        {
            _ioItems.Clear();
            ParseIoItemsFromComponentItemsInternal(items);
        }

        public CustomButton GetCustomButtonByRequestId(string requestId)
        {
            // Unlike the other lookups, this one searches the unfiltered _uiItems and takes the
            // first match, comparing request ids without regard to case; a null result casts to a
            // null CustomButton.
            var component = _uiItems.FirstOrDefault(u =>
                u.ComponentType == ComponentType.CustomButton &&
                u.RequestId.Equals(requestId, StringComparison.OrdinalIgnoreCase));

            return (CustomButton)component;
        }

        private static Component FilterMultipleVisibilityCollections(IEnumerable<Component> filteredComponents)
        {
            // Picks the match with the most collection items, counting a missing collection as 0;
            // for counts 0 and 6, the six-item collection is returned.
            var component = filteredComponents.MaxBy(x => x.CollectionConfig?.CollectionItems?.Count ?? 0);
            RemoveAllVisibilityAttributesFromComponent(component);
            return component;
        }

        private static void RemoveAllVisibilityAttributesFromComponent(Component component)
        {
            component.VisibilityDependOn = null;
            component.VisibilityDependOnId = null;
            component.VisibilityDependOnValues = null;
            component.InvisibilityDependOnValues = null;
            component.DisableOnValues = null;
        }

        private static string OverrideVisibilityIfNecessary(string uiControlAttribute, string parameterAttribute)
        {
            // Returns the parameter's value when it has text and otherwise keeps the control's
            // value; it is used for every overridable attribute, not only the visibility ones.
            if (IsNullOrEmpty(parameterAttribute))
            {
                return uiControlAttribute;
            }

            return parameterAttribute;
        }

        private Component CreateCompositeList(string listId, IEnumerable<ListConfiguration> listConfigurations)
        {
            // Configuration names are matched with ==, which for strings is an ordinal,
            // case-sensitive comparison.
            var list = listConfigurations?.FirstOrDefault(x => x.Name == listId);
            if (list == null)
            {
                Log.Debug($"List configuration does not contain a list '{listId}'");
                return null;
            }
            // The configuration is cloned before its Components and NumberOfItems are overwritten,
            // so the configuration passed in stays unchanged.
            list = list.DeepCloneViaJson();
            list.Components = new();
            // When StartId is positive, the ids come from a lazy iterator that reads NumberOfItems
            // while this loop runs, so NumberOfItems must be overwritten only after the loop, as
            // it is below.
            foreach (var parameterId in GetListParameterIds(list))
            {
                // Each id goes through GetParameterById, so duplicate collections get the
                // largest-collection handling and a List found by id throws.
                var parameter = GetParameterById(parameterId);
                if (parameter == null)
                {
                    Log.Trace(() =>
                        $"Software configuration does not contain a parameter id: {parameterId} required by composite list '{listId}'");
                }
                else
                {
                    list.Components.Add(parameter);
                }
            }
            if (!list.Components.Any())
            {
                Log.Trace(() => $"Software configuration does not contain any of the parameters required by composite list '{listId}'");
                return null;
            }

            // NumberOfItems becomes the count actually found; with ids 100 to 102 and 200 to 201
            // configured and 101 missing, it is 4.
            list.NumberOfItems = list.Components.Count;
            list.IsComponentComposite = true;

            Log.Debug($"Creating a new list component '{listId}' consisting of {list.NumberOfItems} components");
            // The composite configuration is wrapped in a new List-typed component that is not
            // added to _uiItems.
            return new Component() { ComponentType = ComponentType.List, ListConfig = list };
        }

        /// <summary>
        /// Parses the content of "plugins.xml" file and generates a list of uiItems.
        /// </summary>
        private void ParseUiItemsFromComponentItemsInternal(List<Component> items)
        {
            if (items == null)
            {
                return;
            }

            // Find all supported components in plugins.xml;
            foreach (var component in items)
            {
                // Children are added before their container, so in last-match lookups a recognised
                // container outranks its own children that share its id.
                if (component is NestedComponent nestedComponent)
                {
                    ParseUiItemsFromComponentItemsInternal(nestedComponent.Components);
                }

                var componentType = ParseComponentType(component);

                if (componentType != null)
                {
                    // The runtime type decides ComponentType, overwriting whatever value the
                    // component already had.
                    component.ComponentType = (ComponentType)componentType;
                    _uiItems.Add(component);
                }

                // Table columns are walked after the table itself is added, so column components
                // come after their table in _uiItems.
                if (component is TableControl table)
                {
                    foreach (var column in table.Columns)
                    {
                        ParseUiItemsFromComponentItemsInternal(column.Components);
                    }
                }
            }
        }

        /***
         * Determines the component type that should be created for the XML component as it is specified in source config file.
         */
        private static ComponentType? ParseComponentType(Component component)
        {
            // Each listed class except TextBoxDomain maps by its own class name, which Enum.Parse
            // requires to be a ComponentType member. TextBoxDomain is matched first and mapped to
            // TextBox. Any other class yields null and is left out of _uiItems.
            return component switch
            {
                TextBoxDomain _ => ComponentType.TextBox,
                NumberInput or TextBox or TextBoxMasked or DropDownList or Collection or FileTransfer or List or TableControl or Lls or Geozones or CustomButton =>
                    (ComponentType?)Enum.Parse(typeof(ComponentType), component.GetType().Name),
                _ => null
            };
        }

        /// <summary>
        /// Returns a combined list of ids from both properties.
        /// </summary>
        private static IEnumerable<int> GetListParameterIds(ListConfiguration list)
        {
            
            // A positive StartId takes precedence; the Ids text is used only when StartId is 0 or
            // less.
            if (list.StartId > 0)
            {
                return CalculateListParameterIds(list);
            }
            
            if (!IsNullOrWhiteSpace(list.Ids))
            {
                return ParameterIdHelper.ParseParameterIds(list.Ids);
            }

            return Enumerable.Empty<int>();
        }

        private static IEnumerable<int> CalculateListParameterIds(ListConfiguration list)
        {
            // For StartId 100, NumberOfItems 3, StartIdSecond 200 and NumberOfItemsSecond 2 this
            // yields 100, 101, 102, 200 and 201; a StartIdSecond of 0 stops after the first range.
            for (var i = 0; i < list.NumberOfItems; i++)
            {
                yield return list.StartId + i;
            }
            
            if (list.StartIdSecond == 0)
            {
                yield break;
            }

            for (var i = 0; i < list.NumberOfItemsSecond; i++)
            {
                yield return list.StartIdSecond + i;
            }
        }

        /// <summary>
        /// Parses the content of "plugins.xml" file and generates a list of parsedItems.
        /// </summary>
        private void ParseIoItemsFromComponentItemsInternal(List<Component> items)
        {
            if (items == null)
            {
                return;
            }

            foreach (var component in items)
            {
                // An IOItem is recorded before its own children, the reverse of the order used for
                // UI items; both checks run, so one component can be recorded and also descended
                // into.
                if (component is IOItem parsedItem)
                {
                    _ioItems.Add(parsedItem);
                }

                if (component is NestedComponent nestedComponent)
                {
                    ParseIoItemsFromComponentItemsInternal(nestedComponent.Components);
                }
            }
        }
    }
}
