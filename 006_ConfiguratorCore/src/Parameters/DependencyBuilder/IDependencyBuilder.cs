using Configurator.ParameterEditor.Models.Parameters;
using Configurator.ParameterEditor.Models.Response;
using Configurator.Shared.Web;

namespace Configurator.Core.Parameters.DependencyBuilder
{
    /// <summary>
    /// The metadata defines the dependencies, and parameter values are set only after they are
    /// built.
    /// </summary>
    public interface IDependencyBuilder
    {
        /// <summary>
        /// Builds parameter contexts and dependencies of parameters and sets the original values given in the parameter
        /// </summary>
        /// <param name="parameterMetadatas">ParameterMetadatas</param>
        /// <param name="parameters">Paramter list to set the values into contexts after building dependencies</param>
        /// <returns></returns>
        DtResponse BuildAndSetDependencies(
            IEnumerable<ParameterMetadata> parameterMetadatas,
            IEnumerable<ParameterObject> parameters);
    }
}
