using Configurator.LayoutModels;

namespace Configurator.ParameterEditor.Models.Parameters;

/// <summary>
/// A collection entry that the dependency tree can track.
/// </summary>
public class CollectionItem : IDependable
{
}
