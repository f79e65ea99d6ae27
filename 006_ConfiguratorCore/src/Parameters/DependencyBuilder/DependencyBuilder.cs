using Configurator.ParameterEditor.Models.Parameters;
using Configurator.ParameterEditor.Models.Response;
using Configurator.ParameterEditor.Parameters;
using Configurator.Shared.Web;

using System.Collections.Generic;
using System.Linq;

namespace Configurator.Core.Parameters.DependencyBuilder
{
    /// <summary>
    /// Links parameter metadata into a visibility dependency graph so that changing one parameter
    /// can show or hide the ones that depend on it.
    /// </summary>
    public class DependencyBuilder : IDependencyBuilder
    {
        private readonly IDependencyTree _dependencyTree;

        public DependencyBuilder(IDependencyTree dependencyTree)
        {
            _dependencyTree = dependencyTree;
        }

        public DtResponse BuildAndSetDependencies(IEnumerable<ParameterMetadata> parameterMetadatas,
            IEnumerable<ParameterObject> parameters)
        {
            // The tree must be built and resolved before current values are applied, because
            // applying values walks the resolved dependents.
            var dtResponse = BuildDependencyTree(parameterMetadatas);
            var dtResponseAfterSetDtTree = _dependencyTree.SetDependencyTree(parameters);
            // Visibilities and warnings from applying values are merged into the build response so
            // callers get one combined result.
            dtResponse.AddVisibilities(dtResponseAfterSetDtTree.Visibilities);
            dtResponse.Warnings.AddRange(dtResponseAfterSetDtTree.Warnings);

            return dtResponse;
        }

        private DtResponse BuildDependencyTree(IEnumerable<ParameterMetadata> parameters)
        {
            var dtResponse = new DtResponse();

            foreach (var param in parameters)
            {
                // Metadata with a zero or negative id is skipped and never enters the tree.
                if (param.ParameterId > 0)
                {
                    var addResult = _dependencyTree.AddParameter(param);

                    if (addResult.IsFailure)
                    {
                        // A failed add does not stop the build; it is reported as a warning and
                        // the remaining parameters are still added.
                        dtResponse.Warnings.Add(addResult.Error);
                    }
                }
            }

            var dynamicPropertiesValues = _dependencyTree.GetParameterContextDictionary();

            // All direct links must exist before resolving, since resolution follows chains across
            // every parameter.
            BuildDependencies(dynamicPropertiesValues);

            ResolveDependencies(dynamicPropertiesValues.Values);

            return dtResponse;
        }

        /// <summary>
        /// Builds the dependance tree for each parameter based on ParameterProperties dependencies
        /// <br/> 
        /// <br/> visibilityDependOn dependencies holds all dependencies by parameter ids that dependant on
        /// <br/> visibilityDependOnId dependencies holds dependance by parameterContext id
        /// <br/> visibilityDependOnIdDelta dependencies holds dependance by parameterContext id by delta relative to current paremeterCotext id
        /// <br/> DependsOnList holds all ids that dependant on parameter that has the same List name
        /// <br/> CollectionConfig/CollectionItems is a combination of all previusly listed VisibilityDependOn and VisibilityDependOnId in collecion items.
        /// </summary>
        /// <param name="dynamicPropertiesValues"></param>
        internal static void BuildDependencies(
          IDictionary<int, ParameterContext> dynamicPropertiesValues)
        {
            foreach (var parameterContext in dynamicPropertiesValues.Values)
            {
                if (parameterContext.ParameterProperties.VisibilityDependOn != null)
                {
                    BuildVisibilityDependencies(
                        parameterContext, parameterContext.ParameterProperties.VisibilityDependOn, dynamicPropertiesValues);
                }

                if (parameterContext.ParameterProperties.VisibilityDependOnMask != null)
                {
                    BuildVisibilityDependencies(
                        parameterContext, parameterContext.ParameterProperties.VisibilityDependOnMask, dynamicPropertiesValues);
                }

                if (parameterContext.ParameterProperties.VisibilityDependOnId != null)
                {
                    BuildVisibilityOnIdDependencies(
                        parameterContext, parameterContext.ParameterProperties.VisibilityDependOnId, dynamicPropertiesValues);
                }

                if (parameterContext.ParameterProperties.VisibilityDependOnIdDelta != null)
                {
                    BuildVisibilityOnIdDeltaDependencies(
                        parameterContext, parameterContext.ParameterProperties.VisibilityDependOnIdDelta, dynamicPropertiesValues);
                }

                if (parameterContext.ParameterProperties.DependsOnList != null)
                {
                    BuildListDependencies(parameterContext, dynamicPropertiesValues);
                }

                if (parameterContext.ParameterProperties.CollectionConfig != null)
                {
                    BuildCollectionDependencies(
                        parameterContext.ParameterProperties.CollectionConfig.CollectionItems, 
                        parameterContext, 
                        dynamicPropertiesValues);
                }
            }
        }

        private static void BuildVisibilityOnIdDeltaDependencies(
            ParameterContext parameterContext, 
            string parameterPropertiesVisibilityDependOnIdDelta, 
            IDictionary<int, ParameterContext> dynamicPropertiesValues)
        {            
            if (int.TryParse(parameterPropertiesVisibilityDependOnIdDelta, out var delta))
            {                                                
                // The target id is relative to this parameter's own id, e.g. id 120 with delta
                // "-3" links to 117. Text that is not an integer adds no dependency.
                int idFromDelta = parameterContext.ParameterProperties.ParameterId + delta;
                AddDependencyObjectsToParameterContext(parameterContext, dynamicPropertiesValues, new List<int> { idFromDelta });
            }
        }

        private static void BuildCollectionDependencies(
            IEnumerable<CollectionItem> collectionItems, 
            ParameterContext parameterContext, 
            IDictionary<int, ParameterContext> dynamicPropertiesValues)
        {
            // Each collection item may add its own links, all attached to the owning parameter.
            foreach (var collectionItem in collectionItems)
            {
                if (collectionItem.VisibilityDependOn != null)
                {
                    BuildVisibilityDependencies(
                        parameterContext, collectionItem.VisibilityDependOn, dynamicPropertiesValues);
                }                

                if (collectionItem.VisibilityDependOnId != null)
                {
                    BuildVisibilityOnIdDependencies(
                        parameterContext, collectionItem.VisibilityDependOnId, dynamicPropertiesValues);
                }
            }
        }

        private static void BuildListDependencies(ParameterContext parameterContext, IDictionary<int, ParameterContext> dynamicPropertiesValues)
        {
            var dependsOnLists = ParameterDependencyParser.GetDependentListNamesByVisibility(parameterContext.ParameterProperties.DependsOnList);

            // Every parameter whose list name is named by this one's list dependency becomes a
            // source, so one entry can link many parameters.
            var dependencyIds = dynamicPropertiesValues.Values.Where(x => dependsOnLists.Contains(x.ParameterProperties.ListName)).Select(x => x.ParameterProperties.ParameterId).ToList();

            AddDependencyObjectsToParameterContext(parameterContext, dynamicPropertiesValues, dependencyIds);
        }

        private static void BuildVisibilityDependencies(
            ParameterContext parameterContext, string visibilityDependOn, IDictionary<int, ParameterContext> dynamicPropertiesValues)
        {
            var idsFromDependOn = ParameterDependencyParser.GetDependentIdsByVisibility(visibilityDependOn);

            AddDependencyObjectsToParameterContext(parameterContext, dynamicPropertiesValues, idsFromDependOn);
        }

        private static void BuildVisibilityOnIdDependencies(
            ParameterContext parameterContext, string visibilityDependOnId, IDictionary<int, ParameterContext> dynamicPropertiesValues)
        {
            var idFromDependOnId = ParameterDependencyParser.GetDependentIdsByVisibilityOnId(visibilityDependOnId);

            AddDependencyObjectsToParameterContext(parameterContext, dynamicPropertiesValues, new List<int> { idFromDependOnId });
        }

        /// <summary>
        /// The parameter is registered on each source id, not the other way round, so the source
        /// knows which parameters to update when it changes. Ids not in the dictionary are ignored
        /// silently.
        /// </summary>
        private static void AddDependencyObjectsToParameterContext(
            ParameterContext parameterContext, IDictionary<int, ParameterContext> dynamicPropertiesValues, IEnumerable<int> ids)
        {
            foreach (var id in ids)
            {
                if (dynamicPropertiesValues.TryGetValue(id, out var actionParameterContext))
                {
                    actionParameterContext.DependencyProperties.AddDependency(parameterContext.DependencyProperties);
                }
            }
        }

        /// <summary>
        /// Resolve dependant ids by iterating through each parameter's dependency tree
        /// <br/>
        /// <br/>Iterate through each parameter on the same local dependence tree to find if it has any more depedency's internal dependencies and adds it to list until all dependance chains are resolved.
        /// <br/>A->b->c->e
        /// <br/> -> means parameter A is dependand on parameter B that is dependant on C and E
        /// <br/> If A is dependnat on B B has additional dependencies on C, e, a1 we will find are the dependency B, and add C, e and a1 to the dependency of A
        /// <br/> Finally we drop the node itself from the resolved ids and reverse the rest for proper dependency chain sequence.
        /// </summary>
        /// <param name="dynamicPropertiesValues"></param>
        internal static void ResolveDependencies(IEnumerable<ParameterContext> dynamicPropertiesValues)
        {
            // Only nodes with at least one direct link are resolved; the rest keep their
            // DependentIds unchanged.
            var dependencyNode = dynamicPropertiesValues.Select(d => d.DependencyProperties).Where(x => x.GetDependencies().Any());

            foreach (var node in dependencyNode)
            {
                var resolvedNodes = new List<Dependency>();
                var unresolvedNodes = new List<Dependency>();
                // Lists are new for each node, so every node gets its own full transitive set.
                DependencyResolver(node, resolvedNodes, unresolvedNodes);

                // The node itself is added to the resolved list last, so SkipLast(1) drops it;
                // reversing puts nearer dependents ahead of deeper ones.
                node.DependentIds = resolvedNodes.Select(x => x.Index).SkipLast(1).Reverse().ToList();
            }
        }

        /// <summary>
        /// Depth-first walk: a child is added to resolved only after all of its own children. The
        /// unresolved list stops cycles, so a node already on the current path is not entered again
        /// and recursion ends.
        /// </summary>
        private static void DependencyResolver(Dependency node, List<Dependency> resolvedNodes, List<Dependency> unresolvedNodes)
        {
            unresolvedNodes.Add(node);

            foreach (var childNode in node.GetDependencies())
            {
                if (!resolvedNodes.Contains(childNode) && !unresolvedNodes.Contains(childNode))
                {
                    DependencyResolver(childNode, resolvedNodes, unresolvedNodes);
                }                
            }            
            resolvedNodes.Add(node);
            unresolvedNodes.Remove(node);
        }
    }
}
