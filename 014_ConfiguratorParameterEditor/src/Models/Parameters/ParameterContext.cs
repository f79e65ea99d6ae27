using System.Diagnostics;
using Configurator.ParameterEditor.Parameters.Converters;

namespace Configurator.ParameterEditor.Models.Parameters;

[DebuggerDisplay("ParameterId={ParameterProperties?.ParameterId} Value=`{ParameterProperties?.ParameterValue}` IsModified={Modified} " +
"ValueConverter={ParameterProperties?.ValueConverter}")]
public partial class ParameterContext
{
	public ParameterMetadata ParameterProperties { get; set; }
	public Dependency? DependencyProperties { get; set; }
	public bool Modified { get; set; }

	/// <summary>
	/// Updates the parameter value. Should be used instead of the setter to avoid accidental modifications.
	/// </summary>
	/// <param name="value">Value to be set as new parameter value</param>
	/// <param name="creating">Set to true if value is being set for the first time and modifications should be cleared</param>
	public void UpdateParameterValue(string value, bool creating)
	{
		// The value is updated first in both branches; only the Modified flag and baseline differ.
		ParameterProperties.UpdateParameterValue(value);

		// If value is loaded for the first time, it does not require saving
		if (creating)
		{
			// A first load also becomes the old value, so it does not count as a change to save.
			Modified = false;
			ParameterProperties.OldParameterValue = value;
		}
		else
		{
			// Any update that is not a first load marks the parameter modified, even when the
			// value is unchanged.
			Modified = true;
		}
	}

	public void ResetModified()
	{
		Modified = false;
		ParameterProperties.ResetOldParameterValue();
	}
}
