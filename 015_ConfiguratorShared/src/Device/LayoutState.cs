/*
 * NotGenerated is 0, so a default-initialized value reads as not generated.
 */
namespace Configurator.Shared.Device
{
    public enum LayoutState
    {
        NotGenerated = 0,
        Generated
    }
}
