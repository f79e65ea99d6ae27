/*
 * Refreshes a whole layout element. Every component found in it is updated from the parameter
 * contexts, and then the Bluetooth view is updated with the same contexts and translator.
 */
using Configurator.LayoutModels;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.LayoutModels.Extensions;
using Configurator.LayoutServices.Bluetooth;
using Configurator.Shared.Web;

namespace Configurator.LayoutServices;

public static class LayoutUpdater
{
    public static void UpdateLayoutElementWithLatestValues(ILayoutElement layoutElement, IDictionary<int, ParameterContext> parameterContexts, IConfigurationTranslator translator)
    {
        // Components are updated first, then the Bluetooth view, both from the same parameter
        // snapshot.
        UpdateComponentsWithLatestValues(layoutElement, parameterContexts);
        BluetoothViewUpdater.UpdateBluetoothView(layoutElement, parameterContexts, translator);
    }

    private static void UpdateComponentsWithLatestValues(ILayoutElement layoutElement, IDictionary<int, ParameterContext> parameterContexts)
    {
        // Gathers every component in the element so that each one can be refreshed independently.
        var components = layoutElement.FindAllComponents();
        foreach (var component in components)
        {
            ComponentUpdater.UpdateComponentWithLatestValues(component, parameterContexts);
        }
    }
}
