/*
 * Describes one frame of a settings menu item: its blocks and link boxes, its accordion and IO
 * container display settings, and the strings that decide when it is shown or disabled.
 * OrderComponents sorts the blocks by Index and has each block order its own contents.
 * ChildElements exposes the blocks, link boxes and switch component for walks over the layout
 * tree.
 */
using System.Text.Json.Serialization;
using Configurator.LayoutModels;
using Configurator.LayoutModels.Disablable;
using Configurator.LayoutModels.List;
using Configurator.LayoutModels.Search;
using Configurator.Shared.Web.Extensions;

namespace Configurator.Shared.Models.LayoutModel;

public class Frame : Switchable, ILayoutElement, IDisablable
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

    /// <summary>
    /// IO item counts of an IO container frame: how many are turned on, of how many, and the
    /// parameters that set their priority.
    /// </summary>
    public int TurnedOnCount { get; set; }

    public int TotalCount { get; set; }

    public IEnumerable<int> PriorityParameterIds { get; set; }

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

    /// <summary>
    /// Puts blocks, their segments and the group boxes in them in Index order.
    /// </summary>
    public void OrderComponents()
    {
        // Builds a new sorted list, so Blocks is replaced rather than reordered in place. OrderBy
        // is stable, so blocks with the same Index keep their earlier order.
        Blocks = Blocks.OrderBy(b => b.Index).ToList();
        foreach (var block in Blocks)
            block.OrderComponents();
    }

    /// <summary>
    /// Kept out of JSON, so children are written only through their own properties. Unlike Blocks,
    /// LinkBoxes has no initial list.
    /// </summary>
    [JsonIgnore]
    public IEnumerable<ILayoutElement> ChildElements =>
        Blocks.ConcatSafe<ILayoutElement>(LinkBoxes).ConcatSafe(SwitchComponent);
}
