namespace Configurator.Shared.Extensions;

public static class CollectionExtensions
{
    /// <summary>
    /// Adds the values the set does not hold yet.
    /// </summary>
    public static void AddIfNew(this HashSet<string> set, IEnumerable<string> values)
    {
        set.UnionWith(values);
    }

    /// <summary>
    /// Copies each public settable property whose source value is set (not null, not the type's
    /// default) onto target, so a template fills an item without wiping the item's own values.
    /// </summary>
    public static void CopyProperties<T>(this T target, T source)
    {
        if (target == null || source == null)
            return;

        foreach (var property in typeof(T).GetProperties())
        {
            if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0)
                continue;

            var value = property.GetValue(source);
            var type = property.PropertyType;
            if (value == null || (type.IsValueType && value.Equals(Activator.CreateInstance(type))))
                continue;

            property.SetValue(target, value);
        }
    }
}
