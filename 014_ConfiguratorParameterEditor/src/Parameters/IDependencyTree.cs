/*
 * Contract for a store of parameter contexts keyed by parameter id. It loads and saves those
 * contexts, applies single or batch value updates, and reports the resulting dependency changes as
 * DtResponse results.
 */
using Configurator.LayoutModels;
using Configurator.LayoutModels.Enums;
using Configurator.ParameterEditor.Converters;
using Configurator.ParameterEditor.ExtensionMethods;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.ParameterEditor.Models.Response;
using Configurator.Shared.Web;
using System.Collections.Immutable;
using System.Diagnostics.CodeAnalysis;

namespace Configurator.ParameterEditor.Parameters;

public interface IDependencyTree
{
    void LoadParameterContexts(Dictionary<int, ParameterContext> parameterContexts, IEnumerable<IDependable> dependableFrames);
    Dictionary<int, ParameterContext> GetParameterContextDictionary();
    Result AddParameter(ParameterMetadata parameter);
    Result<DtResponse> UpdateParameter(int paramId, string value, bool forceDependencyUpdate = false, bool convertValue = true);
    Result<DtResponse> UpdateParameters(IEnumerable<ParameterObject> parametersWithValues, bool skipNotExisting = false, bool skipErrors = false, bool includeAllFails = false);
    IEnumerable<ParameterContext> SaveDependencyTree();
    bool TryGetValue(int paramId, out string value);
    DtResponse LoadDefaultValues(List<int> parametersToSkip);
    void RemoveParameter(int parameterId);
    public DtResponse SetDependencyTree(IEnumerable<ParameterObject> parameterObjects);
    IEnumerable<ParameterContext> GetModified();
}
