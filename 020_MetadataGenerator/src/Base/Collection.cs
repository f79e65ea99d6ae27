/*
 * Lets a collection change its collection name depending on software and hardware version.
 * ResolveComponentOverride checks only the CollectionFilter entries in Filters and returns a
 * shallow copy that carries the new name, leaving the original instance untouched.
 */
using MetadataGenerator.Filtering;

namespace MetadataGenerator.Base;

public class Collection : Component
{
    public override  Collection ShallowCopy()
    {
        return (Collection)MemberwiseClone();
    }

    public override Component ResolveComponentOverride(Version softwareVersion, string hwVersion)
    { 
        var collectionFilters = Filters?.OfType<CollectionFilter>().ToList();
        if (collectionFilters is null || !collectionFilters.Any())
        {
            return this;
        }

        string? collectionName = null;
        // Every filter is checked and later satisfied filters overwrite earlier ones, so the last
        // match in list order decides the name.
        foreach (var filter in collectionFilters)
        {
            if (filter.IsSatisfied(softwareVersion, hwVersion))
            {
                collectionName = filter.CollectionName;
            }
        }

        if (collectionName is not null)
        {
            var col = ShallowCopy();
            col.CollectionName = collectionName;
            return col;
        }

        return this;
    }
}
