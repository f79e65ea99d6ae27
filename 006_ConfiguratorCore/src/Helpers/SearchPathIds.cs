
namespace Configurator.Core.Helpers
{
	/// <summary>
	/// Represents IDs used in search path for a specific parameter.
	/// </summary>
	internal record SearchPathIds(string MenuItemId, string FrameId = "", int ParameterId = 0);
}
