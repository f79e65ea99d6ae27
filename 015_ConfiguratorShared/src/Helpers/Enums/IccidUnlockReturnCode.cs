/*
 * Same byte codes as IccidBindReturnCode: 0 is Successful and 1 is Failed.
 */
namespace Configurator.Shared.Helpers.Enums
{
    public enum IccidUnlockReturnCode : byte
    {
        Successful = 0x00,
        Failed = 0x01,
    }
}
