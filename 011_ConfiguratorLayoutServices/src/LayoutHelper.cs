using Configurator.LayoutModels;
using Configurator.ParameterEditor;

namespace Configurator.LayoutServices;

public static class LayoutHelper
{
    /// <summary>
    /// Update a layout element (e.g. a tab) with the latest values from the backend
    /// </summary>
    public static void UpdateLayoutElementWithLatestValues(ILayoutElement layoutElement)
    {
        // Needs SetTranslator to have been called first; Provide throws otherwise.
        var parameterContexts = ParameterEditor.ParameterEditor.GetParameters();
        LayoutUpdater.UpdateLayoutElementWithLatestValues(layoutElement, parameterContexts, StaticConfigurationTranslatorProvider.Provide());
    }
}
