/*
 * Groups components inside a bordered or separated box and inherits its switch handling from
 * Switchable. ChildElements lists Components, then SwitchComponent, then LinkBoxes, and leaves out
 * IoItems and Label.
 */
using System.Text.Json.Serialization;
using Configurator.LayoutModels.IoItems;
using Configurator.LayoutModels.Search;
using Configurator.Shared.Web.Extensions;

namespace Configurator.LayoutModels;

public class GroupBox : Switchable, ILayoutElement
{
    public List<Component> Components { get; set; } = new();

    public bool Border { get; set; }

    public bool TopBorder { get; set; }

    public bool Separator { get; set; }

    public string Orientation { get; set; }

    public List<IoItem> IoItems { get; set; }
    public List<LinkBox> LinkBoxes { get; set; }
    public Label Label { get; set; }

    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements => Components.ConcatSafe(SwitchComponent).ConcatSafe<ILayoutElement>(LinkBoxes);

    public void OrderComponents()
    {
        // Sorting by Index restores the order the page may have changed. OrderBy is stable, so
        // components with equal Index keep their relative order.
        Components = Components.OrderBy(b => b.Index).ToList();
    }
}
