/*
 * Hides the switch-off option in the dropdown collections of a container's switch components. The
 * container must be Switchable. Components are matched on ParameterId against SwitchId, or on
 * LocalizationKey when DynamicSwitchId is set.
 */
using System.Collections.Generic;
using System.Linq;
using Configurator.LayoutModels;
using Configurator.LayoutModels.Collection;
using Configurator.LayoutModels.Enums;
using Configurator.LayoutModels.Extensions;
using Configurator.Shared.Extensions;

namespace Configurator.Core.Helpers.AfterMaps
{
    /// <summary>
    /// Provides methods for mapping component properties after the main mapping process.
    /// </summary>
    public static class GenericAfterMaps
    {
        /// <summary>
        /// Hides the switch-off item in the collections of the container's switch components.
        /// </summary>
        /// <param name="container">The layout element container.</param>
        public static void MarkFirstSwitchableItemAsDisabled(ILayoutElement container)
        {
            // The cast throws if the container is not Switchable.
            var switchInfo = (Switchable)container;
            // With no SwitchId and no DynamicSwitchId there is nothing to hide.
            if (switchInfo.SwitchId == 0 && string.IsNullOrEmpty(switchInfo.DynamicSwitchId)) return;
            var switchComponents = string.IsNullOrEmpty(switchInfo.DynamicSwitchId)
                ? container.FindAllComponents().Where(c => c.CollectionConfig != null && c.ParameterId == switchInfo.SwitchId)
                : container.FindAllComponents().Where(c => c.CollectionConfig != null && c.LocalizationKey == switchInfo.DynamicSwitchId);
            
            SetCollectionItemToHide(switchComponents, switchInfo);
        }

        private static void SetCollectionItemToHide(IEnumerable<Component> components, Switchable switchInfo)
        {
            foreach (var component in components)
            {
                // The result of DeepCloneViaJson replaces the component's CollectionConfig before
                // the edit, so the item marked below belongs to that returned object.
                component.CollectionConfig = component.CollectionConfig.DeepCloneViaJson();
                // Only the first item whose Value equals SwitchOffValue is hidden. If none match,
                // the collection stays as it is.
                var itemToHide = component.CollectionConfig.CollectionItems
                    .FirstOrDefault(ci => ci.Value == switchInfo.SwitchOffValue);
                if (itemToHide != null)
                    itemToHide.IsInvisible = true;
            }
        }
    }
}
