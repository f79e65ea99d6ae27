// ReSharper disable NotAccessedPositionalProperty.Global

namespace Configurator.ParameterEditor.Models.Response;

/// <summary>
/// One changed parameter, holding its old and new value.
/// </summary>
public class ModifiedParameter
{
	public int ParameterId { get; set; }
	public string? OldParameterValue { get; set; }
	public string? NewParameterValue { get; set; }
	public string? Label { get; set; }
	public int AvlId { get; set; }
}

/// <summary>
/// Groups the changed parameters with the states of the configuration password and the recovery
/// configuration password.
/// </summary>
public record ModifiedParameters(List<ModifiedParameter> Parameters, ConfigurationPasswordState ConfigurationPasswordState,
	ConfigurationPasswordState RecoveryConfigurationPasswordState);
