/*
 * Reveived = 0 and Sent = 1 are set explicitly, so reordering the members keeps their values.
 */
namespace Configurator.Shared.Models.Enums
{
    public enum ResetType
    {
        Reveived = 0,
        Sent = 1
    }
}
