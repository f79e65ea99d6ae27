namespace Configurator.Shared.Web.Extensions;

public static class EnumerableExtensions
{
    /// <summary>
    /// Concat that takes a null sequence on either side as empty.
    /// </summary>
    public static IEnumerable<T> ConcatSafe<T>(this IEnumerable<T> first, IEnumerable<T> second) =>
        (first ?? []).Concat(second ?? []);

    /// <summary>
    /// Appends one item; a null sequence is taken as empty and a null item is left out.
    /// </summary>
    public static IEnumerable<T> ConcatSafe<T>(this IEnumerable<T> first, T item) =>
        item == null ? first ?? [] : (first ?? []).Append(item);

    public static void ApplyForAll<T>(this IEnumerable<T> source, Action<T> action)
    {
        foreach (var item in source)
            action(item);
    }
}
