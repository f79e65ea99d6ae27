namespace Configurator.ParameterEditor.Models.Response;

/// <summary>
/// <para>
/// Class mapped to DTO.Common.ParameterVisibility.
/// Describes the visibility and visibilities of a collection, at a specified parameter index.
/// </para>
/// Due to Visibilities having the same logic in that they share active or inactive "status",
/// Visibility will refer to both params and collections.<br/>
/// If a value is not sent in a certain object, '0' is set instead.
/// </summary>
public class Visibility
{
	/// <summary>
	/// If this ID is greater than 0, the visibilities is applied to this parameter.
	/// </summary>
	public int ParameterId { get; set; }

	/// <summary>
	/// Can be used to set visibility of the parameter frame with the given name instead of parameter id.
	/// </summary>
	public string? FrameName { get; set; }

	/// <summary>
	/// Describes which collections visibilities are changed.<br/>
	/// If a value is not sent in a certain object, '0' is set instead.
	/// </summary>
	public Dictionary<int, bool>? Collection { get; set; }

	/// <summary>
	/// If true, the visibility was set as inactive.
	/// </summary>
	public bool IsDisabled { get; set; }

	/// <inheritdoc />
	public override bool Equals(object? obj)
	{
		// The same instance is equal without a type check.
		if (obj == this)
		{
			return true;
		}

		if (obj is not Visibility visibility)
		{
			return false;
		}

		// Only ParameterId decides equality and the hash. Two FrameName-only entries (ParameterId
		// 0) are equal even when their names differ. This affects List.Contains, Remove and hash
		// sets.
		return visibility.ParameterId == ParameterId;
	}

	/// <inheritdoc />
	public override int GetHashCode()
	{
		return ParameterId.GetHashCode();
	}
}
