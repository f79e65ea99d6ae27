/*
 * None comes first, so it is value 0 and the default until Can or Obd is set.
 */
namespace Configurator.Core.Enums;

public enum IoStatusesType
{
    None,
    Can,
    Obd
}
