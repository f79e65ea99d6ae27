using Configurator.Shared.Helpers;
using EnsureThat;
using MetadataGenerator.Base;
using MetadataGenerator.Extensions;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Configurator.Shared.Web.Extensions;

namespace MetadataGenerator.Filtering
{
    public static class FilteringHelpers
    {
        public static Filter CreateFilterWithAttributes([NotNull] Component component)
        {
            Ensure.That(component, nameof(component)).IsNotNull();

            // Only these component types have a filter type; any other component throws, and so
            // does any merge that reaches it through GetFiltersWithOverrides.
            return component switch
            {
                Collection collection => CollectionFilter.CreateWithAttributes(collection),
                List list => ListFilter.CreateWithAttributes(list),
                NumberInput numberInput => NumberInputFilter.CreateWithAttributes(numberInput),
                TextBox textBox => TextBoxFilter.CreateWithAttributes(textBox),
                IOItem ioItem => IOItemFilter.CreateWithAttributes(ioItem),
                _ => throw new NotImplementedException("Filter is not implemented for " + component.GetType().Name + " component.")
            };
        }

        /// <summary>
        /// Merges components with the same parameter identities by combining their filters and overrides. 
        /// Components that cannot be merged remain as is.
        /// </summary>
        /// <param name="components">A list of components to merge. Must not be null.</param>
        /// <exception cref="InvalidOperationException">
        /// Thrown when the number of components after grouping differs from the original component count.
        /// </exception>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="components"/> is null.</exception>
        public static void MergeByComponentFilters([NotNull] List<Component> components)
        {
            Ensure.That(components, nameof(components)).IsNotNull();

            // Nothing to merge, return early.
            if (components.Count == 0)
            {
                return;
            }

            // If there's only one component, merge its filters and return early.
            if (components.Count == 1)
            {
                // A single component has no partner to merge with, but its own filters are still
                // squeezed and merged.
                components[0] = MergeComponentFilters(components[0]);
                return;
            }

            // Looks for falsy filters that could mask another filters, if there any, remove previous ones.
            components.ApplyForAll(SqueezeFilters);

            // Combines components with identical parameter identities into a single component.
            Component[] groupedComponents = GroupComponentsByIdentity(components).ToArray();

            // Ensure grouping was successful when the count of components don't match.
            if (groupedComponents.Length != components.Count)
            {
                // Except compares by the components' own equality, so the message lists the types
                // of components whose identity was null and that grouping therefore dropped.
                IEnumerable<Type> missedComponentTypes = components.Except(groupedComponents).Select(component => component.GetType()).Distinct();
                string missedComponentString = string.Join(", ", missedComponentTypes.Select(type => type.Name)) + ".";

                // The count check catches components that GroupComponentsByIdentity removed for a
                // null identity, so the list is never silently shortened.
                throw new InvalidOperationException($"There were {components.Count} components before grouping, {groupedComponents.Length} left after grouping. {"Unhandled component types: " + missedComponentString}");
            }

            // Merges overrides among identical components.
            components.Clear();
            components.AddRange(groupedComponents);
            // This pass relies on grouping having made components with equal identities adjacent,
            // so comparing each one only with the last kept identity finds every duplicate.
            List<Component> mergedComponents = [components[0]];
            IParameterIdentity? lastMergedIdentity = components[0].GetParameterIdentity();

            for (int i = 1; i < components.Count; i++)
            {
                Component component = components[i];
                IParameterIdentity parameterIdentity = component.GetParameterIdentity();

                // When parameter identities aren't equal, do nothing with that component.
                if (!parameterIdentity.Equals(lastMergedIdentity))
                {
                    mergedComponents.Add(component);
                    lastMergedIdentity = parameterIdentity;
                    continue;
                }
                else
                {
                    // The last kept component absorbs this one's filters, and this component is
                    // not added to mergedComponents, so each identity ends up as one component.
                    if (MergeComponentFilters(mergedComponents[^1], component) == false)
                    {
                        // That should never happens, because an identity was differed earlier.
                        throw new InvalidOperationException("Parameters identities should be same here.");
                    }
                }
            }

            components.Clear();
            // A final pass squeezes and merges each kept component's own filters, which also
            // covers components that had no duplicates.
            components.AddRange(mergedComponents.Select(MergeComponentFilters));
        }

        /// <summary>
        /// Merges filters within the component if there are multiple filters. 
        /// The merged filters are then reassigned to the component.
        /// No component propreties change.
        /// </summary>
        /// <param name="component">The component to process. Must not be null.</param>
        /// <returns>The component with merged filters.</returns>
        public static Component MergeComponentFilters([NotNull] Component component)
        {
            Ensure.That(component, nameof(component)).IsNotNull();

            // Filters are squeezed before merging, so the equality and override checks in
            // MergeFilterToLast compare squeezed filters.
            SqueezeFilters(component);

            if (component.Filters is { Count: > 1 })
            {
                // The first filter is the seed, and each later filter either folds into the last
                // kept one or is appended, so merging only happens between neighbours.
                List<Filter> mergedFilters = [component.Filters[0]];
                component.Filters.Skip(1).ApplyForAll(
                    filter => MergeFilterToLast(mergedFilters, filter)
                    );
                component.Filters = mergedFilters;
            }
            return component;
        }

        /// <summary>
        /// Merges filters of <paramref name="component2"/> to the <paramref name="component1"/> if their parameter identites are equals.
        /// <para>If component <paramref name="component1"/> has filters and component<paramref name="component2"/> doesn't have them - 
        /// <paramref name="component2"/> fills the component <paramref name="component1"/> filters. If <paramref name="component2"/> 
        /// attributes are different from the <see cref="NumberInputFilter"/> default values, then attributes of this filter should be overriden 
        /// by them in the <paramref name="component1"/> filters.</para>
        /// <para>If component1 doesn't have filters, nothing happens.</para>
        /// <para>If <paramref name="component1"/> filters are matching some of <paramref name="component2"/> filters - merge these filters into 
        /// one filter. For example: <br/>
        /// <para><c>&lt;NumberInput Name="SystemOnFwVersion"&gt;</c></para>
        /// <para><c>  &lt;Filter MinSoftwareVersion="1.5" Param="SystemOn"/&gt;</c></para>
        /// <para><c>&lt;/NumberInput&gt;</c></para>
        /// <para>and</para>
        /// <para><c>&lt;NumberInput Name="SystemOnFwVersion"&gt;</c></para>
        /// <para><c>  &lt;Filter MinSoftwareVersion="1.7" Param="SystemOn" ShowHelp="true"/&gt;</c></para>
        /// <para><c>&lt;/NumberInput&gt;</c></para>
        /// <para>Should be merged to:</para>
        /// <para><c>&lt;NumberInput Name="SystemOnFwVersion"&gt;</c></para>
        /// <para><c>  &lt;Filter MinSoftwareVersion="1.5" Param="SystemOn "/&gt;</c></para>
        /// <para><c>  &lt;Filter MinSoftwareVersion="1.7" Param="SystemOn" ShowHelp="true" /&gt;</c></para>
        /// <para><c>&lt;/NumberInput&gt;</c></para>
        /// </para>
        /// <para>If filters of <paramref name="component1"/> and <paramref name="component2"/> are duplicated - only one will be left.</para>
        /// </summary>
        /// <param name="component1">The main component.</param>
        /// <param name="component2">The component to merge.</param>
        /// <returns><see langword="true"/> if merged successfully; otherwise, <see langword="false"/>.</returns>
        internal static bool MergeComponentFilters([NotNull] Component component1, [NotNull] Component component2)
        {
            Ensure.That(component1, nameof(component1)).IsNotNull();
            Ensure.That(component1.GetParameterIdentity(), "component1.GetParameterIdentity()").IsNotNull();
            Ensure.That(component2, nameof(component2)).IsNotNull();
            Ensure.That(component2.GetParameterIdentity(), "component2.GetParameterIdentity()").IsNotNull();

            if (component1.GetParameterIdentity().Equals(component2.GetParameterIdentity()) == false)
            {
                return false;
            }

            // Create filters if not any.
            component1.Filters ??= [];

            if (component2.Filters is { Count: > 0 })
            {
                // Filters of component2 are reduced to their overrides relative to component1
                // before merging, so attributes component1 already carries are not repeated.
                foreach (Filter? filter in GetFiltersWithOverrides(component1, component2))
                {
                    MergeFilterToLast(component1.Filters, filter);
                }
            }

            // The filters are copied first because the same list is cleared and then refilled in
            // sorted order.
            Filter[] sortedFilters = [.. component1.Filters];
            component1.Filters.Clear();
            // Filters are ordered by minimum software version, with an empty one read as 1.0, and
            // then by hardware version string; a value that Version cannot parse throws here.
            component1.Filters.AddRange(sortedFilters.OrderBy(filter => new Version(string.IsNullOrEmpty(filter.MinSoftwareVersion) ? "1.0" : filter.MinSoftwareVersion)).ThenBy(filter => filter.HwVersions));

            return true;
        }

        /// <summary>
        /// Gets all <see cref="NumberInputFilter"/> instances of <paramref name="component2"/> with overriden attributes if they doesn't matches the default filter attributes.
        /// </summary>
        /// <param name="component1">The main component.</param>
        /// <param name="component2">The component tp.</param>
        /// <returns><see cref="NumberInputFilter"/> instances of <paramref name="component2"/>.</returns>
        /// <exception cref="ArgumentNullException"></exception>
        [return: NotNull]
        internal static IEnumerable<Filter> GetFiltersWithOverrides([NotNull] Component component1, [NotNull] Component component2)
        {
            Ensure.That(component1, nameof(component1)).IsNotNull();
            IParameterIdentity? component1ParameterIdentity = component1.GetParameterIdentity();
            Ensure.That(component1ParameterIdentity, nameof(component1ParameterIdentity)).IsNotNull();
            Ensure.That(component2, nameof(component2)).IsNotNull();
            IParameterIdentity? component2ParameterIdentity = component2.GetParameterIdentity();
            Ensure.That(component2ParameterIdentity, nameof(component2ParameterIdentity)).IsNotNull();
            Ensure.That(component1ParameterIdentity.Equals(component2ParameterIdentity), "component1ParameterIdentity.Equals(component2ParameterIdentity)").IsTrue();

            // A null filter list and an empty one both yield nothing.
            if (component2.Filters is { })
            {
                if (component2.Filters.Count == 0)
                {
                    yield break;
                }

                Filter? mainComponentAttributesFilter = CreateFilterWithAttributes(component1);
                Filter? mainComponentFilterOfCurrentComponent = CreateFilterWithAttributes(component2);
                // This holds the attributes component2 sets differently from component1, and it is
                // applied to each of component2's filters below.
                Filter? component2Diffs = mainComponentAttributesFilter.GetOverridesDifference(mainComponentFilterOfCurrentComponent);

                foreach (Filter? filter in component2.Filters)
                {
                    Filter? currentNumberInputDiffFilter = component2Diffs.GetOverridesDifference(filter);
                    // Software and hardware versions come from the source filter, because the
                    // override difference carries only attribute overrides.
                    currentNumberInputDiffFilter.MinSoftwareVersion = filter.MinSoftwareVersion;
                    currentNumberInputDiffFilter.HwVersions = filter.HwVersions;
                    yield return currentNumberInputDiffFilter;
                }
            }
        }
        
        /// <summary>
        /// Merges filter to the last item of the list or adds it as a new item in the list.
        /// <para>If the filter is falsy and filter in list is falsy as well,<br/> 
        /// and they have different minimal software versions or override attributes - 
        /// both filters will be left as is.</para>
        /// </summary>
        /// <param name="filters">List of filters.</param>
        /// <param name="filter">Filter to add or merge.</param>
        /// <exception cref="ArgumentNullException"></exception>
        internal static void MergeFilterToLast([NotNull] List<Filter> filters, [NotNull] Filter filter)
        {
            Ensure.That(filters, nameof(filters)).IsNotNull();
            Ensure.That(filter, nameof(filter)).IsNotNull();

            if (filters.Count > 0)
            {
                Filter lastFilter = filters[^1];

                // Filters with different minimum software versions are never merged; the new one
                // is appended after the last.
                if (lastFilter.MinSoftwareVersion == filter.MinSoftwareVersion) // Consider filters only with the same FW version, different versions should be left as is.
                {
                    // Filters series can contains duplicated items, just ignore them.
                    if (lastFilter.Equals(filter))
                    {
                        return;
                    }

                    // Merge filters if all overriden attributes are the same.
                    if (lastFilter.AreOverridesEqual(filter))
                    {
                        // The return values of TryParse are ignored; ConcatSafe is used so that a
                        // result that failed to parse does not break the merge.
                        HwVersionParser.TryParse(lastFilter.HwVersions, out List<HwVersionStruct>? lastFilterHwVersions);
                        HwVersionParser.TryParse(filter.HwVersions, out List<HwVersionStruct>? filterHwVersions);
                        // Equal overrides mean the two filters differ only in hardware versions,
                        // so the hardware version lists are joined, for example "1" and "2" merged
                        // into one HwVersions string.
                        string mergedHwVersions = HwVersionParser.Merge(lastFilterHwVersions.ConcatSafe(filterHwVersions).ToArray()!);
                        lastFilter.HwVersions = mergedHwVersions;
                        return;
                    }
                }
            }
            // Reached when the list is empty, when versions differ, or when overrides differ.
            filters.Add(filter);
        }

        /// <summary>
        /// Groups components within a <see cref="IEnumerable{Component}"/> by their parameter identity.
        /// </summary>
        /// <param name="components">Collection of components <see cref="IEnumerable{Component}"/> to group. Must not be null.</param>
        /// <returns>A collection of <see cref="IGrouping{TKey, TElement}"/> instances grouped by parameter identity.</returns>
        internal static IEnumerable<Component> GroupComponentsByIdentity([NotNull]IEnumerable<Component> components)
            => components
                .GroupBy(component => component.GetParameterIdentity())
                .Where(group => group.Key != null)
                .SelectMany(group => group);

        /// <summary>
        /// Simplifies the filters of the specified component by removing unnecessary ones.
        /// </summary>
        /// <param name="component">The component whose filters to simplify. Must not be null.</param>
        private static void SqueezeFilters([NotNull] this Component component)
        {
            if (Ensure.That(component, "component").IsNotNull().Value.Filters is { } filters)
            {
                for (int i = 0; i < filters.Count; i++)
                {
                    // Each filter is replaced with its squeezed form in place; the list keeps the
                    // same count.
                    filters[i] = filters[i].Squeeze()!;
                }
            }
        }
    }
}
