/*
 * Maps layout presets and their cells back into the metadata generator's preset types, the reverse
 * of PresetProfile.
 */
using AutoMapper;
using Configurator.Shared.Models.LayoutModel.Presets;
using MetadataPreset = MetadataGenerator.Presets.Preset;
using PresetCellMetadata = MetadataGenerator.Presets.Cell;

namespace Configurator.Core.Mappings
{
    public class PresetReversedProfile : Profile
    {
        public PresetReversedProfile()
        {
            CreateMap<Preset, MetadataPreset>();
            CreateMap<Cell, PresetCellMetadata>();
        }
    }
}
