/*
 * Models a link to a component's location in the layout. SearchPath names the menu item and frame
 * as PathItem entries, each with its own localization, plus an optional component index.
 * Translating a LinkBox sets its Button caption and then its Localized texts. SearchPath
 * translates whichever path items are present.
 */
using System.Diagnostics;
using System.Text.Json.Serialization;
using Configurator.LayoutModels.Enums;
using Configurator.LayoutModels.Localization;
using Configurator.Shared.Web;

namespace Configurator.LayoutModels.Search;

/// <summary>
///     Component that provides a link to component group location based on Id.
/// </summary>
public class LinkBox : Localized, ILayoutElement
{
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    public string Link { get; set; }

    public LinkBoxStyle Style { get; set; }

    public SearchPath SearchPath { get; set; }

    public IEnumerable<ILayoutElement> ChildElements => ILayoutElement.NoChildren;

    public string Button { get; set; }

    public override void Translate(IConfigurationTranslator translator)
    {
        // This runs before the base translation, so the fallback is the untranslated Name. It also
        // runs with an empty key, in which case the lookup key is " (Button)".
        Button = translator.GetString(LocalizationKey + " (Button)", Name);
        base.Translate(translator);
    }
}

[DebuggerDisplay("PathItem Name={" + nameof(Name) + "}, LocalizationKey={" + nameof(LocalizationKey) + "}")]
public class PathItem : Localized
{
    [JsonIgnore]
    public int Id { get; set; }
    /// <summary>
    /// This is nullable, so a missing index is serialized as null rather than 0.
    /// </summary>
    public int? Index { get; set; }
}

[DebuggerDisplay("SearchPath MenuItem={" + nameof(MenuItem) + "}, Frame={" + nameof(Frame) + "}")]
public class SearchPath : ITranslatable
{
    [JsonIgnore]
    public int Id { get; set; }
    public PathItem MenuItem { get; set; }
    [JsonIgnore]
    public int? MenuItemId { get; set; }
    public PathItem Frame { get; set; }
    [JsonIgnore]
    public int? FrameId { get; set; }
    public int? ComponentIndex { get; set; }
    public bool IsNested { get; set; }

    public void Translate(IConfigurationTranslator translator)
    {
        MenuItem?.Translate(translator);
        Frame?.Translate(translator);
    }
}
