/*
 * Lists two platform values. FMBXXX comes first, so it is value 0 and the default.
 */
namespace Configurator.Core.Enums;

public enum AvlPlatform
{
    FMBXXX,
    FMB64
}
