/*
 * Copies the current parameter state into one layout component. It looks up the component's own
 * parameter by ParameterId to set its value, disabled flag, dependent ids and collection item
 * flags. It then rebuilds the component's list items from the same parameter dictionary.
 * UpdateComponentWithLatestValues is the entry point and runs the property update before the list
 * rebuild. Parameters missing from the dictionary are skipped silently rather than reported, so a
 * partial dictionary leaves the affected parts unchanged.
 */
using Configurator.LayoutModels;
using Configurator.LayoutModels.List;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.ParameterEditor.Parameters.Converters;

namespace Configurator.LayoutServices;

public static class ComponentUpdater
{
    public static void UpdateComponentWithLatestValues(Component component, IDictionary<int, ParameterContext> parameterContexts)
    {
        UpdateComponentProperties(component, parameterContexts);
        UpdateListProperties(component, parameterContexts);
    }

    private static void UpdateListProperties(Component component, IDictionary<int, ParameterContext> parameterContexts)
    {
        // Items are cleared before refilling so that repeated calls do not pile up duplicates;
        // they are then appended in order: the first id range, the second id range, then the
        // explicit component list.
        if (component.ListConfig == null) { return; }
        component.ListConfig.Items.Clear();
        AddListItems(component, parameterContexts, component.ListConfig.StartId, component.ListConfig.NumberOfItems);
        AddListItems(component, parameterContexts, component.ListConfig.StartIdSecond, component.ListConfig.NumberOfItemsSecond);
        AddListItems(component, parameterContexts, component.ListConfig.Components);
    }

    private static void AddListItems(Component component, IDictionary<int, ParameterContext> parameterContexts, int startId, int numberOfItems)
    {
        if (component.ListConfig == null) { return; }
        // A StartId of 0 marks a range as unused, so nothing from it is added.
        if (startId == 0) { return; }

        // For example, startId 100 with numberOfItems 3 checks ids 100, 101 and 102; if 101 is not
        // in the dictionary, only 100 and 102 are added.
        for (var x = 0; x < numberOfItems; x++)
        {
            var selectionValueParameterId = startId + x; // the order is important
            if (!parameterContexts.TryGetValue(selectionValueParameterId, out var selectionValueParameterCtx))
            {
                continue;
            }
            // Only parameters whose ListName equals this list's Name are added, so a range may
            // hold parameters that belong to other lists.
            if(selectionValueParameterCtx.ParameterProperties.ListName != component.ListConfig.Name)
            {
                continue;
            }
            component.ListConfig.Items.Add(new ListValue(selectionValueParameterCtx.ParameterProperties.ParameterValue, selectionValueParameterId, selectionValueParameterId));
        }
    }

    /// <summary>
    /// Overload for lists given as explicit components: each component's ParameterId is looked up
    /// and filtered by ListName, just as in the id ranges.
    /// </summary>
    private static void AddListItems(Component component, IDictionary<int, ParameterContext> parameterContexts, List<Component>? components)
    {
        if (component.ListConfig == null)
        {
            return;
        }
        if (components == null) { return; }
        foreach (var item in components)
        {
            if (!parameterContexts.TryGetValue(item.ParameterId, out var paramCtx))
            {
                continue;
            }
            if (paramCtx.ParameterProperties.ListName != component.ListConfig.Name)
            {
                continue;
            }
            component.ListConfig.Items.Add(new ListValue(paramCtx.ParameterProperties.ParameterValue, item.ParameterId, item.ParameterId));
        }
    }

    private static void UpdateComponentProperties(Component component, IDictionary<int, ParameterContext> parameterContexts)
    {
        if (!parameterContexts.TryGetValue(component.ParameterId, out var paramCtx))
        {
            return;
        }
        var value = paramCtx.ParameterProperties.ParameterValue;

        // The converter named by the parameter is applied only when a name is present; otherwise
        // the raw parameter value is stored.
        if (!string.IsNullOrEmpty(paramCtx.ParameterProperties.ValueConverter))
        {
            value = ValueConvertersFacade.ConvertFrom(paramCtx.ParameterProperties.ValueConverter, value);
        }

        component.DependentParameterIds = paramCtx.DependencyProperties.DependentIds;
        component.ParameterValue = value;
        component.IsDisabled = paramCtx.ParameterProperties.IsDisabled;
        UpdateCollectionProperties(component.CollectionConfig, paramCtx.ParameterProperties.CollectionConfig);
    }

    private static void UpdateCollectionProperties(LayoutModels.Collection.CollectionConfiguration? componentCollection, CollectionConfiguration? parameterCollection)
    {
        // If either side has no collection configuration, no item flags change.
        if (componentCollection == null || parameterCollection == null) { return; }

        foreach (var collectionItem in componentCollection.CollectionItems)
        {
            // Items are matched by Value, not by position; First throws InvalidOperationException
            // when a component item has no parameter item with the same Value.
            var paramCI = parameterCollection.CollectionItems.First(ci => ci.Value == collectionItem.Value);
            collectionItem.IsDisabled = paramCI.IsDisabled;
        }
    }
}
