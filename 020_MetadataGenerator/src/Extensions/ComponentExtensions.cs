/*
 * Adds two Component helpers. One picks an identity factory by the component's runtime subtype,
 * and the other checks the component's filters against a software and hardware version.
 */
using System.Diagnostics.CodeAnalysis;
using MetadataGenerator.Base;
using MetadataGenerator.ConfiguratorSpecFormat;
using EnsureThat;
using MetadataGenerator.Filtering;

namespace MetadataGenerator.Extensions;

public static class ComponentExtensions
{
    public static IParameterIdentity? GetParameterIdentity([NotNull] this Component component)
    {
        EnsureThat.EnsureArg6.IsNotNull(component);

        // Cases are tested in order and the first match wins, while any other type gives null.
        switch (component)
        {
            case IOItem ioItem:
                // The ! only silences nullability warnings, so a null from a factory is still
                // returned.
                return IOItemIdentity.CreateIfValid(ioItem)!;
            case List list:
                return ListIdentity.CreateIfValid(list)!;
            case Collection collection:
                return ParameterIdentity.CreateCollectionIdIfValid(collection)!;
            case NumberInput numberInput:
                return ParameterIdentity.CreateIfParameterIdValid(numberInput)!;
            case TextBox textBox:
                return ParameterIdentity.CreateIfParameterIdValid(textBox)!;
            default:
                return null;
        }
    }

    public static bool SatisfiesFilter(this Component component, Version softwareVersion, string hwVersion)
    {
            // No filters means no restriction; otherwise a single satisfied filter is enough.
            if (component.Filters is null || !component.Filters.Any())
                return true;

            return component.Filters.Any(filter => filter.IsSatisfied(softwareVersion, hwVersion));
        }
}
