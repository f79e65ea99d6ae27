/*
 * Byte return codes where 0 is Successful, so a default value reads as success.
 */
namespace Configurator.Shared.Helpers.Enums
{
    public enum IccidBindReturnCode : byte
    {
        Successful = 0x00,
        Failed = 0x01,
    }
}
