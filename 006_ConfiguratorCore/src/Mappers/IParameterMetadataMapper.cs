using Configurator.LayoutModels;
using Configurator.ParameterEditor.Models.Parameters;

namespace Configurator.Core.Mappers
{
    /// <summary>
    /// Extracts parameter metadata from layout components. IDependencyBuilder takes this metadata
    /// as input.
    /// </summary>
    public interface IParameterMetadataMapper
    {
        /// <summary>
        /// Gets <see cref="ParameterMetadata"/> from list of components
        /// </summary>
        /// <param name="components"></param>
        /// <returns></returns>
        List<ParameterMetadata> GetParameterMetadataFromComponents(IEnumerable<Component> components);
    }
}
