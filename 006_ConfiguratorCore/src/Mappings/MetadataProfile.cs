/*
 * Maps layout components to parameter metadata, along with their collection configuration and
 * collection items.
 */
using AutoMapper;
using Configurator.LayoutModels;
using ParameterEditorCollectionItem = Configurator.ParameterEditor.Models.Parameters.CollectionItem;
using LayoutEditorCollectionItem = Configurator.LayoutModels.Collection.CollectionItem;

namespace Configurator.Core.Mappings;

public class MetadataProfile : Profile
{
    public MetadataProfile()
    {   
        // With AllowNullCollections set, null source collections stay null in the destination
        // instead of becoming empty ones.
        AllowNullCollections = true;
        
        CreateMap<Component, ParameterEditor.Models.Parameters.ParameterMetadata>();
        
        CreateMap<LayoutModels.Collection.CollectionConfiguration, ParameterEditor.Models.Parameters.CollectionConfiguration>();
        CreateMap<LayoutEditorCollectionItem, ParameterEditorCollectionItem>();
    }
}
