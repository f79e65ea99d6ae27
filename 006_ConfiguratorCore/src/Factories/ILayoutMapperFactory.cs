/*
 * Returns an AutoMapper configuration callback chosen for the given device family.
 */
using AutoMapper;
using Configurator.Base.Device;

namespace Configurator.Core.Factories;

public interface ILayoutMapperFactory
{
    Action<IMapperConfigurationExpression> GetMappingConfigurationExpression(
        DeviceFamily deviceFamily);
}
