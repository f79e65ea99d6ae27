/*
 * Registers the AutoMapper map from parameter metadata back to layout components, the opposite
 * direction of MetadataProfile.
 */
using AutoMapper;
using Configurator.LayoutModels;
using Configurator.ParameterEditor.Models.Parameters;

namespace Configurator.Core.Mappings
{
    internal class ComponentProfile : Profile
    {
        public ComponentProfile()
        {
            CreateMap<ParameterMetadata, Component>();
        }
    }
}
