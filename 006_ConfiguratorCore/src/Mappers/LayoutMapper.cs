/*
 * Turns layout metadata into a Layout using an AutoMapper configuration chosen by the metadata's
 * device family. It then passes the mapped layout to layout management for updating before
 * returning it. A mapping failure returns a failed result that carries the exception message, and
 * the update step is skipped in that case.
 */
using System;
using System.Threading.Tasks;
using AutoMapper;
using Configurator.Core.Factories;
using Configurator.Core.LayoutModification;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Web;
using MetadataGenerator.Metadata;

namespace Configurator.Core.Mappers
{
    public class LayoutMapper : ILayoutMapper
    {
        private readonly ILayoutMapperFactory _mapperFactory;
        private readonly ILayoutManagement _layoutManagement;

        public LayoutMapper(ILayoutMapperFactory mapperFactory, ILayoutManagement layoutManagement)
        {
            _mapperFactory = mapperFactory;
            _layoutManagement = layoutManagement;
        }

        public async Task<Result<Layout>> MapLayoutWithMetadataAsync(LayoutMetadata source)
        {
            Layout layout;
            try
            {
                var mapperConfiguration = _mapperFactory.GetMappingConfigurationExpression(source.DeviceFamily);
                // A fresh configuration and mapper are built on every call from the
                // family-specific expression.
                var mapper = new Mapper(new MapperConfiguration(mapperConfiguration));
                layout = mapper.Map<Layout>(source);
            }
            catch (AutoMapperMappingException e)
            {
                return Result.Fail<Layout>(e.Message);
            }

            await _layoutManagement.UpdateLayoutAsync(layout);

            return Result.Ok(layout);
        }
    }
}
