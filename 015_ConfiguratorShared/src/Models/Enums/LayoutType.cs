/*
 * Regular is 0, so a default-initialized value means Regular.
 */
namespace Configurator.Shared.Models.Enums
{
    public enum LayoutType
    {
        Regular,
        Custom,
    }
}
