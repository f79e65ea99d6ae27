/*
 * Describes a named collection as XML attributes plus a list of CollectionItem elements, and gives
 * it value equality. Two configurations with the same attributes and the same items in the same
 * order compare and hash as equal. The operators go through object.Equals, which reaches the typed
 * Equals, so ==, Equals and GetHashCode agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using MetadataGenerator.Enums;

namespace MetadataGenerator.Collections;

public sealed class CollectionConfiguration : IEquatable<CollectionConfiguration>
{
    [XmlAttribute]
    public string? Name { get; set; }

    [XmlAttribute]
    public ParameterType CollectionType { get; set; }

    [XmlAttribute]
    public string? Mask { get; set; }

    [XmlAttribute]
    public string? CollectionControlType { get; set; }

    [XmlAttribute]
    public string? ButtonsInRow { get; set; }
    [XmlElement("CollectionItem")]
    public List<CollectionItem>? CollectionItems { get; set; }
    
    /// <summary>
    /// Items are compared in order by SequenceEqual using CollectionItem equality. A null list
    /// equals only another null list, so an empty list and a missing one are unequal.
    /// </summary>
    public bool Equals(CollectionConfiguration? other)
    {
        if (other is null) return false;
        if (ReferenceEquals(this, other)) return true;
        return Name == other.Name && CollectionType == other.CollectionType && Mask == other.Mask &&
               CollectionControlType == other.CollectionControlType && ButtonsInRow == other.ButtonsInRow &&
               (CollectionItems is null
                   ? other.CollectionItems is null
                   : other.CollectionItems is not null && CollectionItems.SequenceEqual(other.CollectionItems));
    }

    public override bool Equals(object? obj)
    {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != GetType()) return false;
        return Equals((CollectionConfiguration) obj);
    }

    public override int GetHashCode() => HashCode.Combine(Name, CollectionType, Mask, CollectionControlType, ButtonsInRow, ItemsHash(CollectionItems));

    /// <summary>
    /// Folds each item's hash in list order, so a reordered list usually hashes differently, just
    /// as it fails SequenceEqual. A null list contributes 0.
    /// </summary>
    private static int ItemsHash(List<CollectionItem>? items)
    {
        if (items is null) return 0;
        var hash = new HashCode();
        foreach (var item in items) hash.Add(item);
        return hash.ToHashCode();
    }

    public static bool operator ==(CollectionConfiguration? left, CollectionConfiguration? right) => Equals(left, right);

    public static bool operator !=(CollectionConfiguration? left, CollectionConfiguration? right) => !Equals(left, right);
}
