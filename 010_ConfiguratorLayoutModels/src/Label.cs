/*
 * A UI label whose Title is its own localization key. Translate swaps Title for its translation,
 * keeps it when none exists, skips empty titles and leaves Name and Description unchanged.
 */
using Configurator.LayoutModels.Localization;
using Configurator.Shared.Web;

namespace Configurator.LayoutModels;

/// <summary>
///     The parameter label for UI.
/// </summary>
public class Label : Localized, ILayoutElement
{
    public int Id { get; set; }

    public string Title { get; set; }

    public override void Translate(IConfigurationTranslator translator)
    {
        if (string.IsNullOrEmpty(Title))
        {
            return;
        }

        Title = translator.GetString(Title, Title);
    }

    public IEnumerable<ILayoutElement> ChildElements => ILayoutElement.NoChildren;
}
