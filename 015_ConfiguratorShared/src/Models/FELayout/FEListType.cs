/*
 * Bullet is 0, so an unset list type reads as Bullet.
 */
namespace Configurator.Shared.Models.FELayout
{
    public enum FEListType
    {
        Bullet,
        Numbered
    }
}
