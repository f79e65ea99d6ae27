/*
 * Recomputes the IsDisabled state of dependent parameters after one parameter changes value. Solve
 * walks each dependant through four rule kinds in turn: AND/OR or bit-mask expressions, a direct
 * id match, list-name membership, and an id offset. Each rule kind only acts when the dependant
 * carries that rule and the changed parameter is the one it refers to. A rule that acts overwrites
 * IsDisabled, so the last applicable one wins. AND/OR expressions keep one bit per term in
 * VisibilityFlags between calls, so a result can depend on changes made earlier.
 */
using Configurator.LayoutModels;
using Configurator.LayoutModels.List;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.Shared.Web;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Numerics;

namespace Configurator.ParameterEditor.Parameters;

public static class DependencySolver
{
    private const string OrOperator = "OR";
    private const string AndOperator = "AND";

    /// <summary>
    /// This is a lazy iterator, so no dependant is updated until the result is enumerated. Each
    /// element is yielded after all four solvers have run on it, and the solver order matters: for
    /// example, a matching direct-id rule overrides what the complex rules set.
    /// </summary>
    public static IEnumerable<IDependable> Solve(IEnumerable<IDependable> dependableParameters, ParameterContext changedParameter)
    {
        foreach (var dependableParameter in dependableParameters)
        {
            SolveComplexDependencies(dependableParameter, changedParameter);
            SolveVisibilityDependOnId(dependableParameter, changedParameter);
            SolveVisibilityDependOnList(dependableParameter, changedParameter);
            SolveVisibilityDependOnIdDelta(dependableParameter, changedParameter);
            yield return dependableParameter;
        }
    }

    /// <summary>
    /// Both blocks can run. When a mask is present its result is written last and overrides the
    /// unmasked result.
    /// </summary>
    internal static void SolveComplexDependencies(IDependable dependableParameter, ParameterContext changedParameter)
    {
        if (dependableParameter.VisibilityDependOn != null)
        {
            SolveAndOrDependencies(dependableParameter, changedParameter, false);
        }
        if (dependableParameter.VisibilityDependOnMask != null)
        {
            SolveAndOrDependencies(dependableParameter, changedParameter, true);
        }
    }

    private static void SolveAndOrDependencies(IDependable dependableParameter, ParameterContext changedParameter, bool isMasked)
    {
        // AND takes precedence over OR. The operator only selects the list. A term that is absent
        // from its list never changes the state.
        if (dependableParameter.GetSplitedIdValuePairs(isMasked, AndOperator).Count != 0)
        {
            SolveLogicalDependency(dependableParameter, changedParameter, AndOperator, isMasked);
            return;
        }
        if (dependableParameter.GetSplitedIdValuePairs(isMasked, OrOperator).Count != 0)
        {
            SolveLogicalDependency(dependableParameter, changedParameter, OrOperator, isMasked);
            return;
        }
        if (isMasked)
        {
            SolveMaskedDependency(dependableParameter, changedParameter);
        }
        // This is the single-term case. The changed value must equal one of the comma-separated
        // allowed values, so Value "1,3" enables the dependant for "3" but not for "13". A
        // dependant that does not name the changed id keeps its previous state.
        ParameterObject[] dependencies = dependableParameter.GetSplitedIdValuePairs(false, "").Where(
            (dependency) => dependency.Id == changedParameter.ParameterProperties.ParameterId).ToArray();
        if (!dependencies.Any())
        {
            return;
        }
        dependableParameter.IsDisabled = !dependencies.SelectMany(x => x.Value.Split(",")).Contains(changedParameter.ParameterProperties.ParameterValue);
    }

    private static void SolveMaskedDependency(IDependable dependableParameter, ParameterContext changedParameter)
    {
        // Masked rules index bits by the changed value. A non-numeric value leaves the state
        // untouched.
        if (!int.TryParse(changedParameter.ParameterProperties.ParameterValue, out int changedParameterValue))
        {
            return;
        }
        var dependencies = dependableParameter.GetSplitedIdValuePairs(true, "").Where(
            (dependency) => dependency.Id == changedParameter.ParameterProperties.ParameterId).ToArray();
        if (dependencies.Length == 0)
        {
            return;
        }
        // Single throws unless there is exactly one masked pair for this id.
        var dependencyMaskAsUint = BigInteger.Parse("0" + dependencies.Single().Value, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
        dependableParameter.IsDisabled = !IsBitSetInHexMask(dependencyMaskAsUint, changedParameterValue);
    }

    /// <summary>
    /// Each term's position in the list is its bit in VisibilityFlags. Only the first term naming
    /// the changed id is updated.
    /// </summary>
    private static void SolveLogicalDependency(IDependable dependableParameter, ParameterContext changedParameter, string logicOperator, bool isMasked)
    {
        var isLogicalOperatorOr = logicOperator == OrOperator;
        var dependenciesWithId = dependableParameter.GetSplitedIdValuePairs(isMasked, logicOperator);
        int dependencyValueAtIndex = dependenciesWithId.FindIndex(x => x.Id == changedParameter.ParameterProperties.ParameterId);
        if (dependencyValueAtIndex < 0)
        {
            return;
        }
        if (SatisfyVisibilityCondition(dependenciesWithId[dependencyValueAtIndex].Value.Split(","), changedParameter.ParameterProperties.ParameterValue, isMasked))
        {
            // Shifts on int use only the low five bits of the count. This matches
            // GetIntFromBitArray, which allows at most 32 terms.
            dependableParameter.VisibilityFlags |= (1 << dependencyValueAtIndex); // set i-th bit
        }
        else
        {
            dependableParameter.VisibilityFlags &= ~(1 << dependencyValueAtIndex); // clear i-th bit
        }
        if (isLogicalOperatorOr)
        {
            dependableParameter.IsDisabled = dependableParameter.VisibilityFlags == 0;
        }
        else
        {
            // Builds a mask with one bit set for each term. With 3 terms it is 0b111 = 7, so flags
            // 5 (0b101) give 5 & 7 = 5, which is not 7, and the dependant stays disabled until the
            // middle term is satisfied.
            var maxValueBit = GetIntFromBitArray(new BitArray(dependenciesWithId.Count, true));
            dependableParameter.IsDisabled = !((dependableParameter.VisibilityFlags & maxValueBit) == maxValueBit);
        }
    }

    /// <summary>
    /// BitArray.CopyTo packs bit i into byte i/8, bit i%8. BitConverter then reads the four bytes
    /// in the host's byte order, which on little-endian hosts puts BitArray bit i at int bit i.
    /// </summary>
    private static int GetIntFromBitArray(BitArray bitArray)
    {
        if (bitArray.Length > 32)
            throw new ArgumentException("Argument length can be at most 32 bits", nameof(bitArray));

        var array = new byte[4];
        bitArray.CopyTo(array, 0);
        return BitConverter.ToInt32(array, 0);
    }

    /// <summary>
    /// Unmasked values are matched as exact strings. Masked values are each read as a hex mask, and
    /// any one mask that has the changed value's bit set is enough. An empty list, or a changed
    /// value that is not an integer, yields false.
    /// </summary>
    private static bool SatisfyVisibilityCondition(string[] allowedParameterValues, string changedParameterValue, bool isMasked)
    {
        if (!isMasked)
        {
            return allowedParameterValues.Contains(changedParameterValue);
        }
        foreach (var allowedParameterValue in allowedParameterValues)
        {
            if (!int.TryParse(changedParameterValue, out int changedParameterValueIndex))
            {
                return false;
            }
            // The leading "0" keeps BigInteger's hex parsing from reading a high first digit as a
            // sign. For example, "F" alone parses as -1, but "0F" parses as 15.
            var maskAsUint = BigInteger.Parse("0" + allowedParameterValue, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            if (IsBitSetInHexMask(maskAsUint, changedParameterValueIndex))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Dependants here stay enabled while at least one of the lists they watch has a non-empty
    /// value. The set of such entries persists on the dependant across calls.
    /// </summary>
    private static void SolveVisibilityDependOnList(IDependable dependableParameter, ParameterContext changedParameter)
    {
        if (dependableParameter.DependsOnList != null
            && ParameterDependencyParser.GetDependentListNamesByVisibility(dependableParameter.DependsOnList).Contains(changedParameter.ParameterProperties.ListName))
        {
            dependableParameter.NotEmptyDependentItems ??= new List<ListValue>();
            // Both an empty value and "0" count as empty and remove the entry. Any other value
            // adds it once, keyed by DependenceName, so repeated changes never create duplicates.
            // Only Value is compared.
            if (changedParameter.ParameterProperties.ParameterValue != string.Empty
                && changedParameter.ParameterProperties.ParameterValue != "0")
            {
                if (!dependableParameter.NotEmptyDependentItems.Any(x => x.Value == changedParameter.ParameterProperties.DependenceName))
                {
                    dependableParameter.NotEmptyDependentItems.Add(new ListValue(changedParameter.ParameterProperties.DependenceName, 0, 0));
                }
            }
            else
            {
                var itemToRemove = dependableParameter.NotEmptyDependentItems.FirstOrDefault(x => x.Value == changedParameter.ParameterProperties.DependenceName);
                if (itemToRemove != null)
                {
                    dependableParameter.NotEmptyDependentItems.Remove(itemToRemove);
                }
            }
            dependableParameter.IsDisabled = dependableParameter.NotEmptyDependentItems.Count == 0;
        }
    }

    /// <summary>
    /// The stored id is a string, so the comparison uses the changed id's text form.
    /// </summary>
    private static void SolveVisibilityDependOnId(IDependable dependableParameter, ParameterContext changedParameter)
    {
        if (dependableParameter.VisibilityDependOnId == null)
        {
            return;
        }
        if (dependableParameter.VisibilityDependOnId != changedParameter.ParameterProperties.ParameterId.ToString())
        {
            return;
        }
        // All three value rules share this one membership test. Visibility disables when the value
        // is not listed, while invisibility and disable-on disable when it is listed. If several
        // are set, the later check overwrites the earlier one. If none is set, IsDisabled is left
        // unchanged.
        var parameterSatisfiesVisibilityDependentValuesCondition = dependableParameter.GetVisibilityDependentValues().Contains(changedParameter.ParameterProperties.ParameterValue);
        if (dependableParameter.VisibilityDependOnValues != null)
        {
            dependableParameter.IsDisabled = !parameterSatisfiesVisibilityDependentValuesCondition;
        }
        if (dependableParameter.InvisibilityDependOnValues != null)
        {
            dependableParameter.IsDisabled = parameterSatisfiesVisibilityDependentValuesCondition;
        }
        if (dependableParameter.DisableOnValues != null)
        {
            dependableParameter.IsDisabled = parameterSatisfiesVisibilityDependentValuesCondition;
        }
    }

    private static void SolveVisibilityDependOnIdDelta(IDependable dependableParameter, ParameterContext changedParameter)
    {
        if (dependableParameter.VisibilityDependOnIdDelta == null)
        {
            return;
        }
        // The controlling id is the dependant's own id plus the delta, as the dependency builder
        // links it.
        if (!int.TryParse(dependableParameter.VisibilityDependOnIdDelta, out var delta)
            || dependableParameter.ParameterId + delta != changedParameter.ParameterProperties.ParameterId)
        {
            return;
        }
        var parameterSatisfiesVisibilityDependentValuesCondition = dependableParameter.GetVisibilityDependentValues().Contains(changedParameter.ParameterProperties.ParameterValue);
        if (dependableParameter.VisibilityDependOnValues != null)
        {
            dependableParameter.IsDisabled = !parameterSatisfiesVisibilityDependentValuesCondition;
        }
        if (dependableParameter.InvisibilityDependOnValues != null)
        {
            dependableParameter.IsDisabled = parameterSatisfiesVisibilityDependentValuesCondition;
        }
        if (dependableParameter.DisableOnValues != null)
        {
            dependableParameter.IsDisabled = parameterSatisfiesVisibilityDependentValuesCondition;
        }
    }

    /// <summary>
    /// A zero mask accepts every value. Otherwise bit 'value' must be set: mask 0x5 (binary 101)
    /// accepts 0 and 2 but rejects 1. A negative value turns the left shift into a right shift of
    /// 1, which gives 0, so the value is rejected unless the mask is zero.
    /// </summary>
    private static bool IsBitSetInHexMask(BigInteger mask, int value)
    {
        return mask == 0 || ((mask & (BigInteger.One << value)) > 0);
    }
}
