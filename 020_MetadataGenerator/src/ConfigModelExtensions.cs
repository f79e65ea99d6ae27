using System.Collections.Generic;
using System.Linq;
using EnsureThat;
using MetadataGenerator.BaseExtension;
using System.Diagnostics.CodeAnalysis;
using MetadataGenerator.Base;

namespace MetadataGenerator
{
    /// <summary>
    /// Each call creates a fresh visitor, and the returned sequences are lazy, so the model is
    /// walked again every time a result is enumerated.
    /// </summary>
    public static class ConfigModelExtensions
    {
        /// <summary>
        /// Enumerates all <see cref="ConfigModelReference"/>s that can be found in a <see cref="Configuration"/>.
        /// </summary>
        [return: NotNull]
        public static IEnumerable<ConfigModelReference> EnumerateElementRefs([NotNull] this Configuration baseConfiguration)
        {
            // The visitor keeps no state between calls; its context stack lives inside the
            // enumeration, so a new instance per call is only a convenience.
            var visitor = new ConfigModelVisitor();
            return visitor.VisitBaseConfiguration(baseConfiguration);
        }

        /// <summary>
        /// Enumerates all <see cref="ConfigModelReference"/>s that can be found in a <see cref="BaseExtensions"/>.
        /// </summary>
        [return: NotNull]
        public static IEnumerable<ConfigModelReference> EnumerateElementRefs([NotNull] this BaseExtensions baseExtensions)
        {
            var visitor = new ConfigModelVisitor();
            return visitor.VisitBaseExtensions(baseExtensions);
        }

        /// <summary>
        /// Enumerates all <see cref="ConfigModelReference"/>s that can be found in a <see cref="Software"/>.
        /// </summary>
        [return: NotNull]
        public static IEnumerable<ConfigModelReference> EnumerateElementRefs([NotNull] this Software software)
        {
            var visitor = new ConfigModelVisitor();
            return visitor.VisitSoftware(software);
        }

        /// <summary>
        /// Enumerates all <see cref="Component"/>s that can be found in a <see cref="Configuration"/>.
        /// </summary>
        [return: NotNull]
        public static IEnumerable<Component> EnumerateComponents([NotNull] this Configuration baseConfiguration)
        {
            // Only elements that are Components survive; spec references from hardware entries are
            // filtered out here because they are not Components.
            return baseConfiguration.EnumerateElementRefs()
                .Select(@ref => @ref.Element)
                .OfType<Component>();
        }

        /// <summary>
        /// Enumerates all <see cref="Component"/>s that can be found in a <see cref="BaseExtensions"/>.
        /// </summary>
        [return: NotNull]
        public static IEnumerable<Component> EnumerateComponents([NotNull] this BaseExtensions baseExtensions)
        {
            // Items from Add, Modify and Remove sections are all kept, so a component removed in
            // an extension still appears in this sequence.
            return baseExtensions.EnumerateElementRefs()
                .Select(@ref => @ref.Element)
                .OfType<Component>();
        }

        /// <summary>
        /// Enumerates all <see cref="Component"/> that can be found in a <see cref="Software"/>.
        /// </summary>
        [return: NotNull]
        public static IEnumerable<Component> EnumerateComponents([NotNull] this Software software)
        {
            return software.EnumerateElementRefs()
                .Select(@ref => @ref.Element)
                .OfType<Component>();
        }
    }
}
