using MetadataGenerator.Enums;

namespace MetadataGenerator.Base;

/// <summary>
/// An IO item is the same parameter as another with its IoId; an IoId of zero counts as unset.
/// </summary>
public sealed record IOItemIdentity(int IoId) : IParameterIdentity
{
    public ComponentType ComponentType => ComponentType.IOItem;

    public static IOItemIdentity? CreateIfValid(IOItem ioItem) => ioItem.IoId == 0 ? null : new(ioItem.IoId);
}

/// <summary>
/// A list is identified by the list it names in its List attribute.
/// </summary>
public sealed record ListIdentity(string ListName) : IParameterIdentity
{
    public ComponentType ComponentType => ComponentType.List;

    public static ListIdentity? CreateIfValid(List list) =>
        string.IsNullOrEmpty(list.ListAttribute) ? null : new(list.ListAttribute);
}

/// <summary>
/// A parameter control is identified by its kind and its parameter id.
/// </summary>
public sealed record ParameterIdentity(ComponentType ComponentType, string ParameterId) : IParameterIdentity
{
    public static ParameterIdentity? CreateCollectionIdIfValid(Collection collection) =>
        Create(ComponentType.Collection, collection.ParameterId);

    /// <summary>
    /// The kind comes from the component's class name, as NumberInput or TextBox.
    /// </summary>
    public static ParameterIdentity? CreateIfParameterIdValid(Component component) =>
        Create(Enum.Parse<ComponentType>(component.GetType().Name), component.ParameterId);

    private static ParameterIdentity? Create(ComponentType componentType, string? parameterId) =>
        string.IsNullOrEmpty(parameterId) ? null : new(componentType, parameterId);
}
