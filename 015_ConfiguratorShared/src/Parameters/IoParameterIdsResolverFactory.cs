/*
 * Returns the FT resolver only for DeviceFamily.FT and the Fmb resolver for every other family.
 * Both resolvers are shared static instances.
 */
using Configurator.Base.Device;

namespace Configurator.Shared.Parameters;

public static class IoParameterIdsResolverFactory
{
    private static readonly IIoParameterIdsResolver FmbResolver = new FmbIoParameterIdsResolver();
    private static readonly IIoParameterIdsResolver FtResolver = new FtIoParameterIdsResolver();

    public static IIoParameterIdsResolver GetResolver(DeviceFamily deviceFamily)
        => deviceFamily == DeviceFamily.FT ? FtResolver : FmbResolver;
}
