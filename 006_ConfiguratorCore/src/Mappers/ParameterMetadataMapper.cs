/*
 * Converts layout components into parameter metadata through the injected AutoMapper instance. A
 * mapping exception is logged, and the method returns an empty list instead of throwing, so
 * callers cannot tell a failure apart from having no components.
 */
using System.Collections.Generic;
using AutoMapper;
using Configurator.LayoutModels;
using Configurator.ParameterEditor.Models.Parameters;
using NLog;

namespace Configurator.Core.Mappers
{
    public class ParameterMetadataMapper : IParameterMetadataMapper
    {
        private static readonly Logger Log = LogManager.GetCurrentClassLogger();
        private readonly IMapper _mapper;

        public ParameterMetadataMapper(IMapper mapper)
        {
            _mapper = mapper;
        }

        public List<ParameterMetadata> GetParameterMetadataFromComponents(IEnumerable<Component> components)
        {
            try
            {
                return _mapper.Map<List<ParameterMetadata>>(components);
            }
            catch (AutoMapperMappingException ex)
            {
                // MemberMap, or Types when it is absent, gives the source and destination type names for the log message.
                Log.Error(ex, $@"Error occured while mapping ""{ex.MemberMap?.SourceType?.Name ?? ex.Types?.SourceType?.Name}"" to ""{ex.MemberMap?.DestinationType?.Name ?? ex.Types?.DestinationType?.Name}""");
            }

            // Reached only after a logged mapping failure.
            return [];
        }
    }
}
