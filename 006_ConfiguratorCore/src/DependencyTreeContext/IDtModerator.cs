using Configurator.ParameterEditor.Models;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.ParameterEditor.Models.Response;
using Configurator.Shared.Device;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Web;

namespace Configurator.Core.DependencyTreeContext
{
    /// <summary>
    /// Owns the parameter dependency tree. Build it first, because the other members work on the
    /// contexts it creates.
    /// </summary>
    public interface IDtModerator
    {
        /// <summary>
        /// Builds and updates dependency tree with initial layout and parameters
        /// </summary>
        /// <param name="layout">layout object</param>
        /// <param name="parameters">configuration parameters</param>
        /// <param name="onlineDevice">online live device</param>
        /// <returns>succeeded or no</returns>
        DtResponse BuildAndUpdateDependencyTree(Layout layout, ICollection<ParameterObject> parameters, CurrentDevice onlineDevice = null);

        /// <summary>
        /// Gets the changed parameters from Service Context
        /// </summary>
        /// <param name="configurationId"></param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        Task<Result<List<ParameterObjectWithType>>> GetChangedParametersAsync(int configurationId, IEnumerable<ParameterToSave>? parameters = null);

        /// <summary>
        /// Gets the current dictionary of parameter context
        /// </summary>
        /// <returns></returns>
        Dictionary<int, ParameterContext> GetCurrentParameterContextDictionary();

        /// <summary>
        /// Temporarily loads the provided context lists to temporary contexts
        /// </summary>
        /// <param name="parameterContextList"></param>
        /// <param name="frameContextList"></param>
        void LoadParameterContexts(Dictionary<int, ParameterContext> parameterContextList, List<Frame>? frameContextList);

        /// <summary>
        /// Saves current parameter context to database
        /// </summary>
        /// <returns></returns>
        Task SaveDependencyTreeChanges();

        /// <summary>
        /// Updates parameters in dictionary and returns dependent values as <see cref="DtResponse" />
        /// </summary>
        /// <param name="parametersWithValues"></param>
        /// <returns>
        /// <see cref="Result" /> including Contexts
        /// with errors <see cref="ParameterObject" />
        /// </returns>
        Result<DtResponse> UpdateParametersSilently(IEnumerable<ParameterObject> parametersWithValues);

        /// <summary>
        /// Loads default parameter values from config retrieved from meta-data
        /// </summary>
        /// <param name="parametersToSkip"></param>
        /// <returns></returns>
        DtResponse LoadDefaultValues(List<int> parametersToSkip);
        
        /// <summary>
        /// Removes the parameters from the dictionary
        /// </summary>
        /// <param name="parameterId"></param>
        void RemoveParameter(int parameterId);
    }
}
