/*
 * Walks a tree of layout elements through ChildElements and filters the walk by type. AsEnumerable
 * yields the starting element, then each child's whole subtree in turn, recursing lazily. Every
 * Find helper is that sequence passed through OfType, with an optional predicate. The
 * two-type-parameter FindAllElements uses AsEnumerableExcept instead, which prunes the chosen
 * branches.
 */
using Configurator.LayoutModels.Geofence.GeozoneItems;
using Configurator.LayoutModels.IoItems;
using Configurator.LayoutModels.Localization;

namespace Configurator.LayoutModels.Extensions;

public static class ILayoutElementExtensions
{
    /// <summary>
    /// The walk is pre-order and depth first: for a Row with components A and B, the order is Row,
    /// then A's subtree, then B's subtree. It assumes ChildElements forms no cycle; a cycle would
    /// make the recursion never end.
    /// </summary>
    public static IEnumerable<ILayoutElement> AsEnumerable(this ILayoutElement element)
    {
        return new[] { element }.Concat(element.ChildElements.SelectMany(child => child.AsEnumerable()));
    }

    /// <summary>
    /// A child of type T contributes ILayoutElement.NoChildren in place of itself and its
    /// descendants. The starting element is still yielded even when it is itself a T.
    /// </summary>
    public static IEnumerable<ILayoutElement> AsEnumerableExcept<T>(this ILayoutElement element)
    {
        return new[] { element }
            .Concat(element.ChildElements.SelectMany(child => child is T
                ? ILayoutElement.NoChildren
                : child.AsEnumerableExcept<T>()));
    }

    public static IEnumerable<Component> FindAllComponents(this ILayoutElement element)
        => element.AsEnumerable().OfType<Component>();

    public static IEnumerable<GeoItem> FindAllGeoItems(this ILayoutElement element)
        => element.AsEnumerable().OfType<GeoItem>();

    public static IEnumerable<Localized> FindAllLocalizedElements(this ILayoutElement element)
        => element.AsEnumerable().OfType<Localized>();

    public static IEnumerable<T> FindAllElements<T>(this ILayoutElement element)
        => element.AsEnumerable().OfType<T>();

    public static IEnumerable<T> FindAllElements<T>(this ILayoutElement element, Func<T, bool> predicate)
        => element.AsEnumerable().OfType<T>().Where(predicate);

    public static IEnumerable<T1> FindAllElements<T1, TExcept>(this ILayoutElement element)
        => element.AsEnumerableExcept<TExcept>().OfType<T1>();

    /// <summary>
    /// Select all groupboxes in element
    /// </summary>
    public static IEnumerable<GroupBox> FindAllGroupBoxes(this ILayoutElement element)
        => element.AsEnumerable().OfType<GroupBox>();

    public static IEnumerable<IoItem> FindAllIoItems(this ILayoutElement element)
        => element.AsEnumerable().OfType<IoItem>();

    /// <summary>
    /// Find all switchable elements, that can be enabled-disabled by user toggle
    /// </summary>
    public static IEnumerable<Switchable> FindAllSwitchableElements(this ILayoutElement element)
        => element.AsEnumerable().OfType<Switchable>();
}
