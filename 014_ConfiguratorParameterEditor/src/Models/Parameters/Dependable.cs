/*
 * Plain data holder for the settings that tie an item's visibility and enabled state to other
 * parameters. Most conditions are kept as raw strings, and the current disabled state is kept in
 * IsDisabled.
 */
using Configurator.LayoutModels;
using Configurator.LayoutModels.List;

namespace Configurator.ParameterEditor.Models.Parameters;

public class Dependable : IDependable
{
    public int ParameterId { get; set; }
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
}
