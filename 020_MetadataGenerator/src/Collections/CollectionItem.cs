/*
 * Holds one choice of a collection, read from XML attributes, with value equality over its text,
 * value, HWAttribute, visibility and tooltip attributes.
 */
using System;
using System.Xml.Serialization;

namespace MetadataGenerator.Collections;

public sealed class CollectionItem : IEquatable<CollectionItem>
{
    [XmlAttribute]
    public string? Text { get; set; }
    
    [XmlAttribute]
    public int Value { get; set; }
    
    [XmlAttribute]
    public string? HWAttribute { get; set; }
    
    [XmlAttribute]
    public string? VisibilityDependOnId { get; set; }
    
    [XmlAttribute]
    public string? VisibilityDependOnValues { get; set; }
    
    [XmlAttribute]
    public string? GoToTooltip { get; set; } = null;
    
    [XmlAttribute]
    public bool IsInvisible { get; set; } = false;
    
    /// <summary>
    /// IsInvisible takes no part here or in GetHashCode, so two items that differ only in that flag
    /// compare equal and hash alike. Strings compare ordinally, and null is unequal to an empty
    /// string.
    /// </summary>
    public bool Equals(CollectionItem? other)
    {
        if (other is null) return false;
        if (ReferenceEquals(this, other)) return true;
        return Text == other.Text && Value == other.Value && HWAttribute == other.HWAttribute &&
               VisibilityDependOnId == other.VisibilityDependOnId &&
               VisibilityDependOnValues == other.VisibilityDependOnValues && GoToTooltip == other.GoToTooltip;
    }

    /// <summary>
    /// Any object that is not a CollectionItem, including null, is unequal.
    /// </summary>
    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(this, obj)) return true;
        if (obj is null) return false;
        return obj is CollectionItem cfg && this.Equals(cfg);
    }

    public override int GetHashCode() => HashCode.Combine(Text, Value, HWAttribute, VisibilityDependOnId, VisibilityDependOnValues, GoToTooltip);

    public static bool operator ==(CollectionItem? left, CollectionItem? right) => Equals(left, right);

    public static bool operator !=(CollectionItem? left, CollectionItem? right) => !Equals(left, right);
}
