/*
 * Maps metadata generator presets and their cells into the layout preset model;
 * PresetReversedProfile holds the opposite direction.
 */
using AutoMapper;
using Configurator.Shared.Models.LayoutModel.Presets;
using MetadataPreset = MetadataGenerator.Presets.Preset;
using PresetCellMetadata = MetadataGenerator.Presets.Cell;

namespace Configurator.Core.Mappings
{
    public class PresetProfile : Profile
    {
        public PresetProfile()
        {
            CreateMap<MetadataPreset, Preset>();
            CreateMap<PresetCellMetadata, Cell>();
        }
    }
}
