using System.Text.Json.Serialization;
using Configurator.LayoutModels.List;
using Configurator.Shared.Web;

namespace Configurator.LayoutModels;

/// <summary>
/// Defines a parameter that its dynamically accessible. This means that it has controllability or it is dependent
/// on another controllable element.
/// </summary>
public interface IDependable
{
    int ParameterId { get; }
    
    /// <summary>
    ///     The dependence to other component and his values. For example external internet of IO (current; digital/analog)
    ///     <example>14:2,15:3,74:800</example>
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    string DependenceName { get; set; }
    /// <summary>
    ///     The dependence to other component and his values. For example external internet of IO (current; digital/analog)
    ///     <example>14:2,15:3,74:800</example>
    /// </summary>
    string VisibilityDependOn { get; set; }

    /// <summary>
    ///     The dependency of a parameter to another parameter based on their <see cref="ParameterId" />s.
    ///     Used exclusively to toggle visibility and show or hide related data.
    /// </summary>
    string VisibilityDependOnId { get; set; }

    /// <summary>
    ///     The dependency of a parameter to another parameter based on their <see cref="ParameterId" />s.
    ///     Used exclusively to toggle visibility and show or hide related data.
    /// </summary>
    string VisibilityDependOnValues { get; set; }

    /// <summary>
    ///     The dependency of a parameter to another parameter based on their <see cref="ParameterId" />s.
    ///     Used exclusively to toggle visibility and show or hide related data.
    /// </summary>
    string VisibilityDependOnMask { get; set; }

    /// <summary>
    ///     The dependency of a parameter to another parameter based on their <see cref="ParameterId" />s.
    ///     Used exclusively to toggle visibility and show or hide related data.
    /// </summary>
    string InvisibilityDependOnValues { get; set; }

    /// <summary>
    ///     The dependency of a parameter to another parameter based on their <see cref="ParameterId" />s.
    ///     Used exclusively to toggle visibility and show or hide related data.
    /// </summary>
    string DisableOnValues { get; set; }

    /// <summary>
    ///     The dependency of a parameter to another parameter based on their <see cref="ParameterId" />s.
    ///     Used exclusively to toggle visibility and show or hide related data.
    /// </summary>
    string VisibilityDependOnIdDelta { get; set; }

    /// <summary>
    ///     Value containing both available and unavailable flags, the last unsigned bit is used for
    ///     showing if it is available or not.
    /// </summary>
    [JsonIgnore(Condition = JsonIgnoreCondition.WhenWritingDefault)]
    int VisibilityFlags { get; set; }
    
    bool IsDisabled { get; set; }
    
    /// <summary>
    /// The component whose items are the source of the dependent list items.
    /// </summary>
    string DependsOnList { get; set; }

    List<ListValue> NotEmptyDependentItems { get; set; }

    #region Non-mapped properties

    /// <summary>
    /// Only these five fields make an element dependent. Values, invisibility values,
    /// DisableOnValues or flags set on their own do not.
    /// </summary>
    public bool IsDependent()
    {
        return !string.IsNullOrEmpty(VisibilityDependOn) ||
               !string.IsNullOrEmpty(VisibilityDependOnId) ||
               !string.IsNullOrEmpty(VisibilityDependOnMask) ||
               !string.IsNullOrEmpty(VisibilityDependOnIdDelta) ||
               !string.IsNullOrEmpty(DependsOnList);
    }

    /// <summary>
    /// With logicOperator ",", "14:2,15:3,74:800" gives (14,"2"), (15,"3"), (74,"800"). An entry
    /// without a colon uses its id as the value. A null string, or one lacking the operator, yields
    /// an empty list. The default "" operator treats the whole string as a single pair.
    /// </summary>
    List<ParameterObject> GetSplitedIdValuePairs(bool isMasked = false, string logicOperator = "")
    {
        var visibilityDependOn = isMasked ? VisibilityDependOnMask : VisibilityDependOn;
        List<ParameterObject> parameters = [];
        if (visibilityDependOn == null || !visibilityDependOn.Contains(logicOperator))
        {
            return parameters;
        }

        var splittedIdsAndValues = visibilityDependOn.Split(logicOperator);
        foreach (var splittedIdAndValue in splittedIdsAndValues)
        {
            var split = splittedIdAndValue.Split(":");
            // Only text before the first colon is the id. Entries whose id is not an integer are
            // skipped, and anything after a second colon is dropped.
            var idStr = split[0].Trim();
            if (int.TryParse(idStr, out int id))
            {
                parameters.Add(new ParameterObject()
                    {
                        Id = id,
                        Value = split.Length > 1 ? split[1].Trim() : idStr
                    }
                );
            }
        }

        return parameters;
    }

    /// <summary>
    /// Only the first non-empty list is used, in the order visibility, invisibility, disable. Items
    /// are not trimmed, so "1, 2" yields "1" and " 2".
    /// </summary>
    IEnumerable<string> GetVisibilityDependentValues()
    {
        if (!string.IsNullOrEmpty(VisibilityDependOnValues))
        {
            return VisibilityDependOnValues.Split(",");
        }
        else if (!string.IsNullOrEmpty(InvisibilityDependOnValues))
        {
            return InvisibilityDependOnValues.Split(",");
        }
        else if (!string.IsNullOrEmpty(DisableOnValues))
        {
            return DisableOnValues.Split(",");
        }
        else
        {
            return [];
        }
    }
    #endregion
}
