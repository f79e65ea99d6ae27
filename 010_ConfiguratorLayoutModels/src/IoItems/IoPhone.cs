/*
 * Component whose DependenceName always reads its runtime class name, for example "IoPhone".
 */
namespace Configurator.LayoutModels.IoItems;

public class IoPhone : Component
{
    public override string DependenceName => GetType().Name;
}
