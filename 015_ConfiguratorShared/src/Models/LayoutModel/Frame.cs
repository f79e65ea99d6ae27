using System.Text.Json.Serialization;
using Configurator.LayoutModels;
using Configurator.LayoutModels.List;
using Configurator.LayoutModels.Search;
using Configurator.Shared.Web.Extensions;

namespace Configurator.Shared.Models.LayoutModel;

public class Frame : Switchable, ILayoutElement, IDependable
{
    public int Index { get; set; }

    public string MenuItemLocalizationKey { get; set; }

    public string AccordionName { get; set; }

    public Accordion AccordionProperties { get; set; }

    public string IoContainerName { get; set; }

    public Accordion IoContainerProperties { get; set; }

    public string Orientation { get; set; }

    public string GoToTooltip { get; set; }

    public List<Block> Blocks { get; set; } = new();

    public List<LinkBox> LinkBoxes { get; set; }

    public string DependenceName { get; set; }

    public string VisibilityDependOn { get; set; }

    public string VisibilityDependOnId { get; set; }

    public string VisibilityDependOnValues { get; set; }

    public string VisibilityDependOnMask { get; set; }

    public string InvisibilityDependOnValues { get; set; }

    public string DisableOnValues { get; set; }

    public string VisibilityDependOnIdDelta { get; set; }

    public int VisibilityFlags { get; set; }

    public bool IsDisabled { get; set; }

    public string DependsOnList { get; set; }

    public List<ListValue> NotEmptyDependentItems { get; set; }

    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements =>
        Blocks.ConcatSafe<ILayoutElement>(LinkBoxes).ConcatSafe(SwitchComponent);
}
