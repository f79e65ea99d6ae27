/*
 * Applies a software definition's Remove, Add and Modify item lists to a tree of components, then
 * attaches shared data found by name: collection configurations, list configurations and IO
 * templates. Every pass recurses through NestedComponent children, and some also reach
 * TableControl columns, IOItem sub-components and Geozones sub-components. Components brought in
 * by an Add item get that item's guid appended to a semicolon-separated Guid, and the removal pass
 * splits on that separator. The feature and hardware-attribute filters prune the tree, and the
 * hardware filter also prunes the items of attached collection configurations, which exist only
 * once AddCollectionValues has run. The reflection cache of properties per type is static, so
 * every instance shares it.
 */
using System.Collections.Concurrent;
using System.Reflection;
using Configurator.Shared.Extensions;
using MetadataGenerator.Base;
using MetadataGenerator.Base.IoItems;
using MetadataGenerator.BaseExtension;
using MetadataGenerator.Collections;
using MetadataGenerator.IoTemplates;
using MetadataGenerator.Lists;

namespace MetadataGenerator.Helpers;

public class ComponentProcessingHelper : IComponentProcessingHelper
{
    /// <summary>
    /// A null components list or a missing Remove section leaves the tree unchanged. Otherwise each
    /// Remove item's guid is removed from the whole tree, one guid at a time.
    /// </summary>
    public void RemoveAllItems(List<Component> components, Software software)
    {
        if (components == null)
        {
            return;
        }

        if (software.Remove == null)
        {
            return;
        }

        foreach (var item in software.Remove.Items)
        {
            RemoveGuidFromBase(components, item.Guid);
        }
    }

    /// <summary>
    /// Each Add item's components, and all their nested descendants, are tagged with the item's
    /// guid before they are appended at the top level, so a later removal with that guid can find
    /// them. For example, a component with Guid "a" added by item "b" becomes "a;b".
    /// </summary>
    public void AddAllItems(List<Component> components, Software software)
    {
        if (components == null)
        {
            return;
        }

        if (software.Add == null)
        {
            return;
        }

        foreach (var item in software.Add.Items)
        {
            SetGuidForNestedItems(item.Components, item.Guid);
            components.AddRange(item.Components);
        }
    }

    /// <summary>
    /// Each Modify item swaps out components whose Guid equals one of the item's component Guids. A
    /// null list or a missing Modify section does nothing.
    /// </summary>
    public void ModifyAllItems(List<Component> components, Software software)
    {
        if (components == null)
        {
            return;
        }

        if (software.Modify == null)
        {
            return;
        }

        foreach (var item in software.Modify.Items)
        {
            ModifyItemByGuid(components, item);
        }
    }

    /// <summary>
    /// Children are handled before their parent. A component whose CollectionName has no exact,
    /// case-sensitive match keeps its current CollectionConfig. The first match wins, and it is
    /// assigned directly, without the deep clone that FillList uses.
    /// </summary>
    public void AddCollectionValues(List<Component> components, CollectionConfigurations collectionDocument)
    {
        foreach (var component in components)
        {
            switch (component)
            {
                case NestedComponent multiComponent:
                    AddCollectionValues(multiComponent.Components, collectionDocument);
                    break;
                case TableControl tableControl:
                {
                    foreach (var column in tableControl.Columns)
                    {
                        AddCollectionValues(column.Components, collectionDocument);
                    }

                    break;
                }
                // The temporary list holds the IOItem's own sub-component objects, so the
                // recursive call sets CollectionConfig on them in place.
                case IOItem iOItem:
                    AddCollectionValues(GetIoItemComponentsWithCollections(iOItem), collectionDocument);
                    break;
                case Geozones geozones:
                    AddCollectionValues(GetGeozonesComponentsWithCollections(geozones), collectionDocument);
                    break;
            }

            if (string.IsNullOrEmpty(component.CollectionName))
            {
                continue;
            }

            var collection =
                collectionDocument.Configurations.FirstOrDefault(c => c.Name
                    .Equals(component.CollectionName, StringComparison.InvariantCulture));
            if (collection == null)
            {
                continue;
            }

            component.CollectionConfig = collection;
        }
    }

    /// <summary>
    /// An IOItem's Phone is wrapped in a one-element list so it goes through FillList too. A null
    /// Phone is harmless, because FillList returns for anything that is not a List.
    /// </summary>
    public void AddLists(List<Component> components, ListConfigurations lists)
    {
        foreach (var component in components)
        {
            if (component is NestedComponent multiComponent)
            {
                AddLists(multiComponent.Components, lists);
            }

            if (component is IOItem ioItem)
            {
                AddLists([ioItem.Phone], lists);
            }

            FillList(component, lists);
        }
    }

    /// <summary>
    /// Matches ListAttribute to a configuration name, ignoring case. The JSON deep clone gives each
    /// List its own copy, so changing one component's ListConfig does not affect the others or the
    /// source document.
    /// </summary>
    private static void FillList(Component component, ListConfigurations lists)
    {
        if (component is not List list)
        {
            return;
        }

        if (string.IsNullOrEmpty(list.ListAttribute))
        {
            return;
        }

        var listConfig = lists.Configurations.FirstOrDefault(l =>
            l.Name.Equals(list.ListAttribute, StringComparison.InvariantCultureIgnoreCase));

        if (listConfig == null)
        {
            return;
        }

        list.ListConfig = listConfig.DeepCloneViaJson();
    }

    /// <summary>
    /// A null features list turns filtering off. A component is removed only when its Feature
    /// parses as an int that is not in the list. With features [1,3], Feature "2" is removed, while
    /// "3", "x" and an empty value are kept. Only NestedComponent children are searched further.
    /// </summary>
    public void RemoveNotMatchingFeatures(List<Component> components, List<int> features)
    {
        if (features == null)
        {
            return;
        }

        components.RemoveAll(c => FeatureMustBeRemoved(c.Feature, features));

        foreach (var component in components)
        {
            if (component is NestedComponent multiComponent)
            {
                RemoveNotMatchingFeatures(multiComponent.Components, features);
            }
        }
    }

    /// <summary>
    /// A blank HWAttribute always passes. Any other value must equal a defined attribute, ignoring
    /// case. With defined ["A"], "a" is kept and "B" is removed. Collection items are pruned the
    /// same way.
    /// </summary>
    public void FilterComponentsByHwAttribute(List<Component> components, List<string> definedHardwareAttributes)
    {
        components.RemoveAll(component =>
            !ContainsHardwareAttribute(component.HWAttribute, definedHardwareAttributes));

        foreach (var component in components)
        {
            if (component.CollectionConfig != null)
            {
                component.CollectionConfig.CollectionItems.RemoveAll(collectionItem =>
                    !ContainsHardwareAttribute(collectionItem.HWAttribute, definedHardwareAttributes));
            }

            if (component is NestedComponent multiComponent)
            {
                FilterComponentsByHwAttribute(multiComponent.Components, definedHardwareAttributes);
            }
        }
    }

    private static bool ContainsHardwareAttribute(string componentsHardwareAttribute,
        IEnumerable<string> definedHardwareAttributes)
    {
        return string.IsNullOrWhiteSpace(componentsHardwareAttribute) ||
               definedHardwareAttributes.Any(hardwareAttribute =>
                   hardwareAttribute.Equals(componentsHardwareAttribute, StringComparison.InvariantCultureIgnoreCase));
    }

    /// <summary>
    /// With an empty features list, All returns true, so every component with a numeric feature is
    /// removed.
    /// </summary>
    private static bool FeatureMustBeRemoved(string feature, List<int> features)
    {
        int featureValue;
        return int.TryParse(feature, out featureValue) &&
               features.All(f => f != featureValue);
    }

    /// <summary>
    /// The order of steps matters. First, single-component properties of IOItems and Geozones whose
    /// whole Guid matches are set to null. Next, components whose semicolon-split Guid contains the
    /// exact guid are dropped; "a;b" is dropped for "b" but not for "B". Last, only the
    /// NestedComponents that survive are searched.
    /// </summary>
    private static void RemoveGuidFromBase(List<Component> components, string guid)
    {
        foreach (var ioItem in components.OfType<IOItem>())
        {
            RemoveInnerComponentsByGuid(ioItem, guid);
        }

        foreach (var geozones in components.OfType<Geozones>())
        {
            RemoveInnerComponentsByGuid(geozones, guid);
        }

        components.RemoveAll(c =>
        {
            var componentGuid = c.Guid;
            return componentGuid != null &&
                   componentGuid.Split(';').ToList().Contains(guid);
        });

        foreach (var nestedComponent in components.OfType<NestedComponent>())
        {
            RemoveGuidFromBase(nestedComponent.Components, guid);
        }
    }

    /// <summary>
    /// Uses reflection over the parent's public properties. Only a property holding a Component
    /// whose whole Guid equals the guid, ignoring case, is set to null. An empty guid removes
    /// nothing.
    /// </summary>
    private static void RemoveInnerComponentsByGuid<T>(T parentComponent, string guid) where T : Component
    {
        if (string.IsNullOrEmpty(guid))
        {
            return;
        }

        foreach (var property in GetPropertyInfo(parentComponent.GetType()))
        {
            // Skips value types, strings and any class not derived from Component, so only
            // properties that can hold a sub-component are read.
            if (property.PropertyType == typeof(string) || !property.PropertyType.IsClass ||
                !typeof(Component).IsAssignableFrom(property.PropertyType))
            {
                continue;
            }

            if (property.GetValue(parentComponent) is not Component component)
            {
                continue;
            }

            var componentGuid = component.Guid;
            if (componentGuid?.Equals(guid,
                    StringComparison.OrdinalIgnoreCase) ?? false)
            {
                property.SetValue(parentComponent, null);
            }
        }
    }

    /// <summary>
    /// Looks up the property array per runtime type in the static cache. If two threads miss at the
    /// same moment, both build an array, TryAdd keeps the first one, and each caller still returns
    /// an equivalent array.
    /// </summary>
    private static PropertyInfo[] GetPropertyInfo(Type type)
    {
        if (!TypeProperties.TryGetValue(type, out var properties))
        {
            properties = type.GetProperties();
            TypeProperties.TryAdd(type, properties);
        }

        return properties;
    }

    /// <summary>
    /// If several item components share a slot's Guid, the last one wins. Recursion follows the
    /// component now in the slot, so a replacement's own children are also searched. Guids are
    /// compared whole, so a tagged "a;b" matches only "a;b".
    /// </summary>
    private void ModifyItemByGuid(List<Component> components, Item item)
    {
        for (var i = 0; i < components.Count; i++)
        {
            foreach (var itemComponent in item.Components)
            {
                if (!string.IsNullOrEmpty(components[i].Guid) && !string.IsNullOrEmpty(itemComponent.Guid) &&
                    components[i].Guid.Equals(itemComponent.Guid, StringComparison.InvariantCulture))
                {
                    components[i] = itemComponent;
                }
            }

            if (components[i] is NestedComponent nestedComponent)
            {
                ModifyItemByGuid(nestedComponent.Components, item);
            }
        }
    }

    /// <summary>
    /// An empty guid tags nothing. Descendants of a NestedComponent receive the same guid.
    /// </summary>
    private static void SetGuidForNestedItems(List<Component> components, string guid)
    {
        if (string.IsNullOrEmpty(guid))
        {
            return;
        }

        foreach (var component in components)
        {
            if (string.IsNullOrEmpty(component.Guid))
            {
                component.Guid = guid;
            }
            else
            {
                component.Guid = component.Guid + ";" + guid;
            }

            if (component is NestedComponent nestedComponent)
            {
                SetGuidForNestedItems(nestedComponent.Components, guid);
            }
        }
    }

    /// <summary>
    /// Gathers the IOItem's non-null sub-components that can carry a CollectionName. CustomOptions
    /// are added only when the list is non-empty.
    /// </summary>
    private static List<Component> GetIoItemComponentsWithCollections(IOItem ioItem)
    {
        var ioItemComponents = new List<Component>();
        if (ioItem.Priority != null)
        {
            ioItemComponents.Add(ioItem.Priority);
        }

        if (ioItem.EventOnly != null)
        {
            ioItemComponents.Add(ioItem.EventOnly);
        }

        if (ioItem.Operand != null)
        {
            ioItemComponents.Add(ioItem.Operand);
        }

        if (ioItem.CanType != null)
        {
            ioItemComponents.Add(ioItem.CanType);
        }

        if (ioItem.CanSrc != null)
        {
            ioItemComponents.Add(ioItem.CanSrc);
        }

        if (ioItem.CustomOptions?.Any() ?? false) 
        {
            ioItemComponents.AddRange(ioItem.CustomOptions);
        }

        return ioItemComponents;
    }

    /// <summary>
    /// Gathers the same kind of non-null sub-components for Geozones, for use by
    /// AddCollectionValues.
    /// </summary>
    private static List<Component> GetGeozonesComponentsWithCollections(Geozones geozones)
    {
        var geozonesComponents = new List<Component>();
        if (geozones.Priority != null)
        {
            geozonesComponents.Add(geozones.Priority);
        }

        if (geozones.GenerateEvent != null)
        {
            geozonesComponents.Add(geozones.GenerateEvent);
        }

        if (geozones.EventualRecords != null)
        {
            geozonesComponents.Add(geozones.EventualRecords);
        }

        if (geozones.ShapeType != null)
        {
            geozonesComponents.Add(geozones.ShapeType);
        }

        if (geozones.Overspeeding != null)
        {
            geozonesComponents.Add(geozones.Overspeeding);
        }

        return geozonesComponents;
    }

    /// <summary>
    /// Recurses only through NestedComponent children. IOItems inside TableControl columns are not
    /// reached here.
    /// </summary>
    public void AddTemplates(List<Component> components, IOTemplates iOTemplates)
    {
        foreach (var component in components)
        {
            if (component is NestedComponent multiComponent)
            {
                AddTemplates(multiComponent.Components, iOTemplates);
            }

            AddTemplate(component, iOTemplates);
        }
    }

    /// <summary>
    /// Looks up the IOItem's IoTemplate name among the templates, ignoring case, and takes the
    /// first match. A missing or unknown name leaves the item unchanged.
    /// </summary>
    private void AddTemplate(Component component, IOTemplates iOTemplates)
    {
        if (component is not IOItem ioItem)
        {
            return;
        }

        if (string.IsNullOrEmpty(ioItem.IoTemplate))
        {
            return;
        }

        var template = iOTemplates.Templates.FirstOrDefault(t =>
            t.Name.Equals(ioItem.IoTemplate, StringComparison.InvariantCultureIgnoreCase));

        if (template == null)
        {
            return;
        }

        ioItem.CopyProperties(template.IoItem);
    }

    /// <summary>
    /// Maps each runtime type to its public properties. It is a ConcurrentDictionary because the
    /// cache is static and may be shared across threads.
    /// </summary>
    private static readonly ConcurrentDictionary<Type, PropertyInfo[]> TypeProperties = new();
}
