using Configurator.LayoutModels;

namespace Configurator.ParameterEditor.Models.Parameters;

/// <summary>
/// A plain dependable that the dependency tree can track.
/// </summary>
public class Dependable : IDependable
{
}
