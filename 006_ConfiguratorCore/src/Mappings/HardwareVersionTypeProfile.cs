/*
 * Maps the metadata generator's hardware info, version type and technology priority to the
 * same-named shared hardware types; global:: resolves those names from the root namespace.
 */
using AutoMapper;
using MetadataGenerator.Hardware;

namespace Configurator.Core.Mappings;

public class HardwareVersionTypeProfile : Profile
{
    public HardwareVersionTypeProfile()
    {
        CreateMap<HardwareInfo, global::Configurator.Shared.Hardware.HardwareInfo>();
        
        CreateMap<HardwareVersionType, global::Configurator.Shared.Hardware.HardwareVersionType>();
        CreateMap<TechnologyPriority, global::Configurator.Shared.Hardware.TechnologyPriority>();
    }
}
