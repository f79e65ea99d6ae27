using Configurator.LayoutModels;
using Configurator.LayoutModels.Extensions;
using Configurator.LayoutModels.Localization;
using Configurator.Shared.Web;

namespace Configurator.Shared.Models.LayoutModel;

internal static class LayoutTranslation
{
    /// <summary>
    /// Translates every translatable element below the given one.
    /// </summary>
    public static void Translate(ILayoutElement element, IConfigurationTranslator translator)
    {
        // Each element found translates itself. The walk and its order come from FindAllElements.
        foreach (var translatable in element.FindAllElements<ITranslatable>())
            translatable.Translate(translator);
    }
}
