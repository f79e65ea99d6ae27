/*
 * Extends the base Filter for text boxes with two optional string attributes, TextMaxLength and
 * Validate. They are taken from a TextBox component or from another TextBoxFilter. Every override
 * delegates to the base Filter first and touches the two fields only when the other object is of
 * the matching text type. A filter whose two values are null or empty behaves like a plain base
 * filter for Squeeze, equality and hashing.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Serialization;

namespace MetadataGenerator.Filtering;

public class TextBoxFilter: Filter
{
    [XmlAttribute]
    public string? TextMaxLength { get; set; }
    [XmlAttribute]
    public string? Validate { get; set; }

    #region Overrides of Filter

    /// <summary>
    /// Only a filter with TextMaxLength or Validate set is rebuilt as a TextBoxFilter. Otherwise
    /// the base Squeeze decides the result.
    /// </summary>
    public override Filter Squeeze()
    {
        if ( string.IsNullOrEmpty(TextMaxLength) && string.IsNullOrEmpty(Validate) ) {
            return base.Squeeze();
        }

        TextBoxFilter res = new TextBoxFilter();
        CopyTo(res);
        return res;
    }

    public override void CopyTo( [NotNull] Filter otherFilter )
    {
        base.CopyTo(otherFilter);
        
        if ( otherFilter is not TextBoxFilter filter ) {
            return;
        }

        filter.TextMaxLength = this.TextMaxLength;
        filter.Validate = this.Validate;
    }

    public override void CopyOverridesFrom( [NotNull] MetadataGenerator.Base.Component component )
    {
        base.CopyOverridesFrom(component);
        // Components other than TextBox leave the two text values as they were after the base
        // copy.
        if ( component is not MetadataGenerator.Base.TextBox text ) {
            return;
        }

        // we don't need to worry about 'collection' overrides
        this.TextMaxLength = text.TextMaxLength;
        this.Validate = text.Validate;
    }

    public override void CopyOverridesFrom( [NotNull] Filter otherFilter )
    {
        base.CopyOverridesFrom(otherFilter);
        if ( otherFilter is not TextBoxFilter overridesText ) {
            return;
        }

        this.TextMaxLength = overridesText.TextMaxLength;
        this.Validate = overridesText.Validate;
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
    /// A mismatch in either text value returns false before the base check runs. The base
    /// comparison decides only when both values match or the other filter is not a TextBoxFilter.
    /// </summary>
    public override bool AreOverridesEqual( Filter otherFilter )
    {
        // if what we are comparing with is of proper type - we need to check its own overrides
        if ( otherFilter is TextBoxFilter textFilter ) {
            if ( !StringAttrsEqual(TextMaxLength, textFilter.TextMaxLength) 
                 || !StringAttrsEqual(Validate, textFilter.Validate) )
            return false;
        }
        
        // if our own overrides are equal (or one of the filters isn't of the proper type) - we check base implementation
        return base.AreOverridesEqual(otherFilter);
    }
    
    [return: NotNull]
    public override Filter GetOverridesDifference( [NotNull] Filter otherFilter )
    {
        // Works on a fresh filter seeded with this filter's overrides, so the difference is
        // written into the new filter and not into this one.
        TextBoxFilter target = new TextBoxFilter();
        target.CopyOverridesFrom(this);
        GetOverridesDifference(target, otherFilter);
        return target;
    }

    protected override void GetOverridesDifference( [NotNull] Filter target, [NotNull] Filter otherFilter )
    {
        base.GetOverridesDifference(target, otherFilter);

        if ( target is not TextBoxFilter targetText ) {
            return;
        }

        // If the other filter lacks text attributes, both of the target's text values stay as
        // copied from this filter.
        if ( otherFilter is not TextBoxFilter otherFilterText ) {
            return;
        }

        // if the overrides are the same for the controls - then we don't need them
        if ( !StringAttrsEqual(targetText.TextMaxLength, otherFilterText.TextMaxLength) ) {
            // A differing value becomes FirstNotEmptyOrNull of the other filter's value, then the
            // target's. A match, such as TextMaxLength "50" on both sides, is cleared to null.
            targetText.TextMaxLength = FirstNotEmptyOrNull(otherFilterText.TextMaxLength, targetText.TextMaxLength);
        } else {
            targetText.TextMaxLength = null;
        }

        if ( !StringAttrsEqual(targetText.Validate, otherFilterText.Validate) ) {
            targetText.Validate = FirstNotEmptyOrNull(otherFilterText.Validate, targetText.Validate);
        } else {
            targetText.Validate = null;
        }
    }

    #endregion

    #region Equality

    public override bool Equals( object? obj ) => Equals(obj as Filter);

    public override bool Equals( Filter? otherFilter )
    {
        if ( otherFilter == null ) {
            return false;
        }

        if ( otherFilter is TextBoxFilter textFilter ) {
            if ( !StringAttrsEqual(TextMaxLength, textFilter.TextMaxLength) 
                 || !StringAttrsEqual(Validate, textFilter.Validate) 
               ) {
                return false;
            }

            return base.Equals(otherFilter);
        }

        // A filter of another type can equal this one only when TextMaxLength and Validate are
        // both unset here and the base parts match.
        return AreOwnOverridesEmpty && base.Equals(otherFilter);
    }

    /// <summary>
    /// Skipping the text fields when both are unset gives such a filter the base hash, matching the
    /// cross-type equality above.
    /// </summary>
    public override int GetHashCode() => AreOwnOverridesEmpty ? base.GetHashCode() : HashCode.Combine(base.GetHashCode(), TextMaxLength, Validate);

    #endregion
    
    public static TextBoxFilter CreateWithAttributes( [NotNull] MetadataGenerator.Base.TextBox text)
    {
        // Rejects a null text box through EnsureThat before copying its TextMaxLength and Validate
        // into a new filter.
        EnsureThat.EnsureArg6.IsNotNull(text);
        TextBoxFilter result = new TextBoxFilter();
        result.CopyOverridesFrom(text);
        return result;
    }
    
    private bool AreOwnOverridesEmpty => string.IsNullOrEmpty(TextMaxLength) && string.IsNullOrEmpty(Validate);
}
