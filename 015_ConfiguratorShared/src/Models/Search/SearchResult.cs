using Configurator.LayoutModels.Localization;
using Configurator.LayoutModels.Search;
using Configurator.Shared.Web;

namespace Configurator.Shared.Models.Search;

/// <summary>
/// A component whose text matched a search, with the menu path that leads to it.
/// </summary>
public class SearchResult : Localized
{
    public int ParameterId { get; set; }

    public SearchPath SearchPath { get; set; }

    public override void Translate(IConfigurationTranslator translator)
    {
        base.Translate(translator);
        SearchPath?.Translate(translator);
    }
}
