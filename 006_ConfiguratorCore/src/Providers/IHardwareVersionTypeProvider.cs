/*
 * Exposes one call that returns a HardwareInfo object.
 */
#region Using Directives

using Configurator.Shared.Hardware;

#endregion

namespace Configurator.Core.Providers;

public interface IHardwareVersionTypeProvider
{
    HardwareInfo GetHardwareInfo();
}
