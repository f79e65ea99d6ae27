/*
 * Filter for number inputs that adds four optional string attributes, Min, Max, Increment and
 * Units, to the base Filter. Values come from a NumberInput component through CopyOverridesFrom or
 * CreateWithAttributes, or from another filter. Each override first runs the base Filter version,
 * then handles the four fields only when the other side is also a NumberInputFilter. Null and
 * empty strings both count as unset, and Squeeze, equality and hashing treat a filter with no own
 * values like a plain base filter.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace MetadataGenerator.Filtering;

public class NumberInputFilter: Filter
{
    [XmlAttribute]
    public string? Min { get; set; }
    [XmlAttribute]
    public string? Max { get; set; }
    [XmlAttribute]
    public string? Increment { get; set; }
    [XmlAttribute]
    public string? Units { get; set; }
    
    #region Overrides of Filter

    /// <summary>
    /// With none of the four values set there is nothing of this type to keep, so the base result
    /// is returned. Otherwise a fresh NumberInputFilter receives a full copy.
    /// </summary>
    public override Filter Squeeze()
    {
        if ( string.IsNullOrEmpty(Min) && string.IsNullOrEmpty(Max) && string.IsNullOrEmpty(Increment) && string.IsNullOrEmpty(Units) ) {
            return base.Squeeze();
        }

        NumberInputFilter res = new NumberInputFilter();
        CopyTo(res);
        return res;
    }

    public override void CopyTo( [NotNull] Filter otherFilter )
    {
        base.CopyTo(otherFilter);
        
        // Copying into a filter of another type stops after the base fields, so the four numeric
        // values are dropped instead of failing.
        if ( otherFilter is not NumberInputFilter filter ) {
            return;
        }

        filter.Min = this.Min;
        filter.Max = this.Max;
        filter.Increment = this.Increment;
        filter.Units = this.Units;
    }

    public override void CopyOverridesFrom( [NotNull] MetadataGenerator.Base.Component component )
    {
        base.CopyOverridesFrom(component);
        if ( component is not MetadataGenerator.Base.NumberInput number ) {
            return;
        }

        // we don't need to worry about 'collection' overrides
        this.Min = number.Min;
        this.Max = number.Max;
        this.Increment = number.Increment;
        this.Units = number.Units;
    }

    public override void CopyOverridesFrom( [NotNull] Filter otherFilter )
    {
        base.CopyOverridesFrom(otherFilter);
        if ( otherFilter is not NumberInputFilter overridesNumber ) {
            return;
        }

        this.Min = overridesNumber.Min;
        this.Max = overridesNumber.Max;
        this.Increment = overridesNumber.Increment;
        this.Units = overridesNumber.Units;
    }

    public override bool AreOverridesEmpty()
    {
        // if anything has been changed - we won't consider it to be empty
        if ( !AreOwnOverridesEmpty ) {
            return false;
        }
        return base.AreOverridesEmpty();
    }

    /// <summary>
    /// A non-number filter on the other side skips the numeric comparison entirely, so the result
    /// then rests only on the base overrides.
    /// </summary>
    public override bool AreOverridesEqual( Filter otherFilter )
    {
        // if what we are comparing with is of proper type - we need to check its own overrides
        if ( otherFilter is NumberInputFilter numberFilter ) {
            if ( !StringAttrsEqual(Min, numberFilter.Min)
                 || !StringAttrsEqual(Max, numberFilter.Max)
                 || !StringAttrsEqual(Increment, numberFilter.Increment) 
                 || !StringAttrsEqual(Units, numberFilter.Units) )
            return false;
        }
        
        // if our own overrides are equal (or one of the filters isn't of the proper type) - we check base implementation
        return base.AreOverridesEqual(otherFilter);
    }
    
    [return: NotNull]
    public override Filter GetOverridesDifference( [NotNull] Filter otherFilter )
    {
        // The target starts as a copy of this filter's overrides, and the protected overload then
        // strips what the other filter already shares, leaving this instance untouched.
        NumberInputFilter target = new NumberInputFilter();
        target.CopyOverridesFrom(this);
        GetOverridesDifference(target, otherFilter);
        return target;
    }

    protected override void GetOverridesDifference( [NotNull] Filter target, [NotNull] Filter otherFilter )
    {
        base.GetOverridesDifference(target, otherFilter);

        if ( target is not NumberInputFilter targetNumber ) {
            return;
        }

        // When the other filter is not numeric, the target keeps all four values copied from this
        // filter, since there is nothing to compare them with.
        if ( otherFilter is not NumberInputFilter otherFilterNumber ) {
            return;
        }

        // if the overrides are the same for the controls - then we don't need them
        if ( !StringAttrsEqual(targetNumber.Min, otherFilterNumber.Min) ) {
            // Each of the four attributes follows this pattern. A differing value is replaced by
            // FirstNotEmptyOrNull, with the other filter's value passed first. A matching value is
            // cleared: both Max values equal to "100" leave the target's Max null.
            targetNumber.Min = FirstNotEmptyOrNull(otherFilterNumber.Min, targetNumber.Min);
        } else {
            targetNumber.Min = null;
        }

        if ( !StringAttrsEqual(targetNumber.Max, otherFilterNumber.Max) ) {
            targetNumber.Max = FirstNotEmptyOrNull(otherFilterNumber.Max, targetNumber.Max);
        } else {
            targetNumber.Max = null;
        }

        if ( !StringAttrsEqual(targetNumber.Increment, otherFilterNumber.Increment) ) {
            targetNumber.Increment = FirstNotEmptyOrNull(otherFilterNumber.Increment, targetNumber.Increment);
        } else {
            targetNumber.Increment = null;
        }

        if ( !StringAttrsEqual(targetNumber.Units, otherFilterNumber.Units) ) {
            targetNumber.Units = FirstNotEmptyOrNull(otherFilterNumber.Units, targetNumber.Units);
        } else {
            targetNumber.Units = null;
        }
    }

    #endregion

    #region Equality

    /// <summary>
    /// A non-Filter argument becomes null through the as cast and so compares unequal.
    /// </summary>
    public override bool Equals( object? obj ) => Equals(obj as Filter);

    public override bool Equals( Filter? otherFilter )
    {
        if ( otherFilter == null ) {
            return false;
        }

        if ( otherFilter is NumberInputFilter numberFilter ) {
            if ( !StringAttrsEqual(Min, numberFilter.Min) 
                || !StringAttrsEqual(Max, numberFilter.Max) 
                || !StringAttrsEqual(Increment, numberFilter.Increment) 
                || !StringAttrsEqual(Units, numberFilter.Units) 
            ) {
                return false;
            }

            return base.Equals(otherFilter);
        }

        // Against a filter of another type, this one is equal only when it carries no numeric
        // values of its own and the base parts match.
        return AreOwnOverridesEmpty && base.Equals(otherFilter);
    }

    /// <summary>
    /// Hashing only the base when no own values are set keeps the hash consistent with Equals.
    /// Equals can count such a filter equal to a plain base filter.
    /// </summary>
    public override int GetHashCode() => AreOwnOverridesEmpty ? base.GetHashCode() : HashCode.Combine(base.GetHashCode(), Min, Max, Increment, Units);

    #endregion
    
    public static NumberInputFilter CreateWithAttributes( [NotNull] MetadataGenerator.Base.NumberInput number)
    {
        // Fails on a null component before any filter is created. The new filter then takes its
        // four values from the component.
        EnsureThat.EnsureArg6.IsNotNull(number);
        NumberInputFilter result = new NumberInputFilter();
        result.CopyOverridesFrom(number);
        return result;
    }
    
    private bool AreOwnOverridesEmpty => string.IsNullOrEmpty(Min) && string.IsNullOrEmpty(Max) && string.IsNullOrEmpty(Increment) && string.IsNullOrEmpty(Units);
}
