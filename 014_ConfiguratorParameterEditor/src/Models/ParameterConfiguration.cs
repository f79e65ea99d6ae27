using Configurator.ParameterEditor.Models.Parameters;

namespace Configurator.ParameterEditor.Models;

/// <param name="DependableFrames">All configurable frames.</param>
public record ParameterConfiguration(IEnumerable<Dependable> DependableFrames, int ConfigurationPasswordId, int RecoveryPasswordId = 0);
