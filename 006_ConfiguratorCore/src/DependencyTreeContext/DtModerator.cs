using Configurator.Core.Mappers;
using Configurator.Core.Parameters.DependencyBuilder;
using Configurator.Data;
using Configurator.LayoutModels;
using Configurator.LayoutModels.Extensions;
using Configurator.ParameterEditor.Models;
using Configurator.ParameterEditor.Models.Parameters;
using Configurator.ParameterEditor.Models.Response;
using Configurator.ParameterEditor.Parameters;
using Configurator.Shared.Device;
using Configurator.Shared.Helpers;
using Configurator.Shared.Models.LayoutModel;
using Configurator.Shared.Web;
using Configurator.StaticResources;

namespace Configurator.Core.DependencyTreeContext
{
    /// <summary>
    /// Keeps one dependency tree for the configuration being edited and stores its changes through
    /// the data service.
    /// </summary>
    public class DtModerator : IDtModerator
    {
        private readonly IDependencyTree _dependencyTree;
        private readonly IDependencyBuilder _dependencyBuilder;
        private readonly IParameterMetadataMapper _parameterMetadataMapper;
        private readonly IDataService _dataService;

        /// <summary>
        /// The builder is made over the same tree, which it fills.
        /// </summary>
        public DtModerator(IDependencyTree dependencyTree, IParameterMetadataMapper parameterMetadataMapper, IDataService dataService)
        {
            _dependencyTree = dependencyTree;
            _dependencyBuilder = new DependencyBuilder(dependencyTree);
            _parameterMetadataMapper = parameterMetadataMapper;
            _dataService = dataService;
        }

        public DtResponse BuildAndUpdateDependencyTree(Layout layout, ICollection<ParameterObject> parameters, CurrentDevice onlineDevice = null)
        {
            // The tree starts empty for every layout; frames take part only when their visibility
            // depends on a parameter.
            _dependencyTree.LoadParameterContexts(new Dictionary<int, ParameterContext>(),
                layout.FindAllFrames().Where(f => !string.IsNullOrEmpty(f.VisibilityDependOnId)));
            // Geo items are templates (parameter id 0): each configured zone gets its own copy with
            // the zone's parameter id.
            var geozoneComponents = layout.FindAllGeoItems().Where(g => g.GeozonesCount > 0).SelectMany(GeozoneBuilder.GetGeozoneElements).OfType<Component>();
            // Metadata covers the layout's components and the per-zone geozone copies.
            var metadata = _parameterMetadataMapper.GetParameterMetadataFromComponents(layout.FindAllComponents().Concat(geozoneComponents));
            // Null parameters count as none.
            return _dependencyBuilder.BuildAndSetDependencies(metadata, parameters ?? []);
        }

        public async Task<Result<List<ParameterObjectWithType>>> GetChangedParametersAsync(int configurationId, IEnumerable<ParameterToSave>? parameters = null)
        {
            var contexts = await _dataService.GetParameterContextsAsync(configurationId);
            // Without stored contexts nothing can be compared, so the call fails.
            if (contexts == null)
            {
                return Result.Fail<List<ParameterObjectWithType>>(Resources.GetParametersFail);
            }

            foreach (var parameter in parameters ?? [])
            {
                // Ids without a stored context are ignored.
                if (contexts.TryGetValue(parameter.Id, out var context))
                {
                    context.UpdateParameterValue(parameter.Value, !parameter.IsModified);
                }
            }

            // The updated contexts and the stored frames go into the tree before the modified ones
            // are listed.
            LoadParameterContexts(contexts, await _dataService.GetDependableFramesAsync(configurationId));
            // Only contexts flagged as modified are returned, in dictionary enumeration order.
            // With no parameters given, these are the ones already modified in storage.
            return Result.Ok(contexts.Values.Where(c => c.Modified).Select(c => new ParameterObjectWithType
            {
                Id = c.ParameterProperties.ParameterId,
                Value = c.ParameterProperties.ParameterValue,
                ParameterType = c.ParameterProperties.ParameterType
            }).ToList());
        }

        public Dictionary<int, ParameterContext> GetCurrentParameterContextDictionary() => _dependencyTree.GetParameterContextDictionary();

        /// <summary>
        /// A null frame list counts as empty.
        /// </summary>
        public void LoadParameterContexts(Dictionary<int, ParameterContext> parameterContextList, List<Frame>? frameContextList) =>
            _dependencyTree.LoadParameterContexts(parameterContextList, frameContextList ?? []);

        /// <summary>
        /// The whole tree is saved, and ToList takes the snapshot before the write starts.
        /// </summary>
        public Task SaveDependencyTreeChanges() => _dataService.SetParameterContextsAsync(_dependencyTree.SaveDependencyTree().ToList());

        /// <summary>
        /// Unknown ids and value errors are skipped rather than failing the update.
        /// </summary>
        public Result<DtResponse> UpdateParametersSilently(IEnumerable<ParameterObject> parametersWithValues) =>
            _dependencyTree.UpdateParameters(parametersWithValues, skipNotExisting: true, skipErrors: true);

        public DtResponse LoadDefaultValues(List<int> parametersToSkip) => _dependencyTree.LoadDefaultValues(parametersToSkip);

        public void RemoveParameter(int parameterId) => _dependencyTree.RemoveParameter(parameterId);
    }
}
