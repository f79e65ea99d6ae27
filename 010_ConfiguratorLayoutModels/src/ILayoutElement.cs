/*
 * Tree contract for layout nodes; leaves return the shared empty NoChildren.
 */
namespace Configurator.LayoutModels;

public interface ILayoutElement
{
    IEnumerable<ILayoutElement> ChildElements { get; }
    
    public static IEnumerable<ILayoutElement> NoChildren => Enumerable.Empty<ILayoutElement>();
}
