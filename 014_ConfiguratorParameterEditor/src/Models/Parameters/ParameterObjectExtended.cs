using Configurator.Shared.Web;

namespace Configurator.ParameterEditor.Models.Parameters;

/// <summary>
/// Inherits from ParamObject, contains all collection values where value exists.
/// </summary>
public class ParameterObjectExtended : ParameterObject
{
	public string[] Values { get; set; } = Array.Empty<string>();

	public bool Contains(string value)
	{
		// Matches either one of the allowed Values or the single Value, which supports both
		// SensorConfiguration constructor styles.
		return Values.Contains(value) || Value == value;
	}
}
