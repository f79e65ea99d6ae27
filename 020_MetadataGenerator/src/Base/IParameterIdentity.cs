/*
 * Contract for items that report which UI component type shows them.
 */
using MetadataGenerator.Enums;

namespace MetadataGenerator.Base;

public interface IParameterIdentity
{
    ComponentType ComponentType { get; }
}
