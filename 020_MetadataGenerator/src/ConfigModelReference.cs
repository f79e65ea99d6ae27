using ArgumentException = System.ArgumentException;
using EnsureArg = EnsureThat.EnsureArg6;
using MetadataGenerator.Base;
using MetadataGenerator.BaseExtension;
using StringComparison = System.StringComparison;
using System.Diagnostics.CodeAnalysis;

namespace MetadataGenerator
{
    /// <summary>
    /// A reference to an element found in a <see cref="Configuration"/> or in a software extension.
    /// </summary>
    /// <param name="element">Child element in which to start the search for parameters. Can be a <see cref="Component"/> or a <see cref="NestedComponent"/></param>
    /// <param name="software"> The component's software, outside an extension, this value will be <see cref="BaseSoftware"/>.</param>
    /// <param name="hardware">The component's hardware, outside an extension, this value will be <see cref="AnyHardware"/>.</param>
    /// <param name="modificationType">Whether this was an added, modified or removed reference.</param>
    public readonly struct ConfigModelReference
    {
        /// <summary>
        /// Represents a <see cref="BaseExtension.Software"/> with version 0.0.0.0
        /// </summary>
        public static readonly Software BaseSoftware = new Software
        {
            Version = "0.0.0.0"
        };

        /// <summary>
        /// Represents a <see cref="BaseExtension.Hardware"/> with an empty version
        /// </summary>
        public static readonly BaseExtension.Hardware AnyHardware = new BaseExtension.Hardware
        {
            Version = string.Empty
        };

        /// <summary>
        /// Element is typed as object because spec references and items are stored here as well as
        /// components.
        /// </summary>
        public ConfigModelReference(
            [NotNull] object element,
            [NotNull] Software software,
            [NotNull] BaseExtension.Hardware hardware,
            RefModificationType modificationType = RefModificationType.Add)
        {
            // EnsureArg6 is an alias; null arguments throw at construction, so Element, Software
            // and Hardware are never null once built.
            Element = EnsureArg.IsNotNull(element);
            Software = EnsureArg.IsNotNull(software);
            Hardware = EnsureArg.IsNotNull(hardware);
            ModificationType = modificationType;
        }

        /// <summary>
        /// Child element in which to start the search for parameters. Can be a <see cref="Component"/> or a <see cref="NestedComponent"/>
        /// </summary>
        [NotNull]
        public object Element { get; }

        /// <summary>
        /// The parent software, that contains the <see cref="Hardware"/> that contains the <see cref="Element"/>.
        /// </summary>
        [NotNull]
        public Software Software { get; }

        /// <summary>
        /// The <see cref="BaseExtension.Hardware"/> that contains the <see cref="Element"/>.
        /// </summary>
        [NotNull]
        public BaseExtension.Hardware Hardware { get; }

        /// <summary>
        /// Whether this was an added, modified or removed reference.
        /// </summary>
        public RefModificationType ModificationType { get; }

        public bool InExtension
            => !BaseSoftware.Version.Equals(Software.Version, StringComparison.Ordinal);

        /// <summary>
        /// Doubled braces print literal braces, giving output such as "Element: {X}".
        /// </summary>
        public override string ToString()
            => $"{GetType().Name} BaseExt:{InExtension}, {ModificationType}, Element: {{{Element}}}, Software: {{{Software}}}, Hardware:{{{Hardware}}}";
    }
}
