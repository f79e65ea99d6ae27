using System.Collections.Generic;
using MetadataGenerator.Base;
using MetadataGenerator.BaseExtension;
using MetadataGenerator.Collections;
using MetadataGenerator.IoTemplates;
using MetadataGenerator.Lists;

namespace MetadataGenerator.Helpers;

/// <summary>
/// Applies software diffs and fills values into component lists. Each method changes the given list
/// in place.
/// </summary>
public interface IComponentProcessingHelper
{
    /// <summary>
    /// Removes all items from the components list that match the items in the specified software
    /// </summary>
    /// <param name="components">List of component items to process.</param>
    /// <param name="software">Software containing items to remove.</param>
    void RemoveAllItems(List<Base.Component> components, Software software);

    /// <summary>
    /// Adds all items from the components list that match the items in the specified software
    /// </summary>
    /// <param name="components">List of component items to process.</param>
    /// <param name="software">Software containing items to add.</param>
    void AddAllItems(List<Base.Component> components, Software software);

    /// <summary>
    /// Modifies all items from the components list that match the items in the specified software
    /// </summary>
    /// <param name="components">List of component items to process.</param>
    /// <param name="software">Software containing items to modify.</param>
    void ModifyAllItems(List<Base.Component> components, Software software);

    /// <summary>
    /// Adds values to the components list, using data collected from the collection document
    /// </summary>
    /// <param name="components">List of components containing collections.</param>
    /// <param name="collectionDocument">Document with collection items to use as values for collections.</param>
    void AddCollectionValues(List<Base.Component> components, CollectionConfigurations collectionDocument);

    /// <summary>
    /// Adds values to the components list, using data collected from the lists document.
    /// </summary>
    /// <param name="components">List of components containing collections.</param>
    /// <param name="lists">Document with lists as values for collections.</param>
    void AddLists(List<Base.Component> components, ListConfigurations lists);

    /// <summary>
    /// Removes all components where remove="NotFetatures" does not match the feature set
    /// </summary>
    /// <param name="components">List of component items to process.</param>
    /// <param name="features">List of features.</param>
    void RemoveNotMatchingFeatures(List<Component> components, List<int> features);

    /// <summary>
    /// Filters components by hw attribute. 
    /// </summary>
    /// <param name="components">List of component items to process.</param>
    void FilterComponentsByHwAttribute(List<Component> components, List<string> definedHardwareAttributes);

    /// <summary>
    /// Add IOs from templates files.
    /// </summary>
    /// <param name="components">List of component items to process.</param>
    /// <param name="iOTemplates">Loaded IOTemplate files.</param>
    void AddTemplates(List<Component> components, IOTemplates iOTemplates);
}
